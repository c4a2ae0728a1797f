/*
 * Holds named groups read from serialized data, each pairing a group name with two lists of
 * integer indexes, one per variation kind.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GroupJson
{
    public List<GroupJsonObjs> GroupJsonLists = new List<GroupJsonObjs>();

    [Serializable]
    public class GroupJsonObjs
    {
        public string       GroupName               = string.Empty;
        public List<int>    FirstVariationIndexs    = new List<int>();
        public List<int>    SecondVariationIndexs   = new List<int>();
    }
}
