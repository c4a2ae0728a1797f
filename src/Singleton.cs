using UnityEngine;

/// <summary>
/// Base of the game's one-of-a-kind components: Instance is the live component of type T in the
/// scene, found again once the one it held is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
