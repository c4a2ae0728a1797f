/*
 * Lets Unity serialize a dictionary by mirroring it in parallel keys and values lists: before
 * serialization the lists are rebuilt from the dictionary, and after deserialization the
 * dictionary is rebuilt from the lists, pairing entries by index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SerializationDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
    protected Dictionary<TKey, TValue> target;

    [SerializeField]
    public List<TKey> keys = new List<TKey>();

    [SerializeField]
    public List<TValue> values = new List<TValue>();

    public Dictionary<TKey, TValue> Target
    {
        get { return target; }
        set {
            target = value;
            // A Dictionary's Keys and Values enumerate in matching order, so index i in both lists
            // is one pair; assigning null throws here.
            keys   = new List<TKey>(Target.Keys);
            values = new List<TValue>(Target.Values);
        }
    }

    public void OnBeforeSerialize()
    {
        if (Target == null) return;
        //复制dictionary的键和值
        keys   = new List<TKey>  (Target.Keys);
        values = new List<TValue>(Target.Values);
    }

    public void OnAfterDeserialize()
    {
        //含键和值的列表用dictionary转储当前元素
        var count = System.Math.Min(keys.Count, values.Count);
        target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i) {
            try {
                Target.Add(keys[i], values[i]);
            } catch (System.Exception ex) {
                Debug.Log(ex.Message);
            }
        }
    }
}
