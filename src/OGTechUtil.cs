using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Small helpers of the framework.
/// </summary>
public static class OGTechUtil
{
    /// <summary>
    /// The object as XmlSerializer writes it for type T; logged under the title when printLog is
    /// set.
    /// </summary>
    public static string ConvertObjectToXmlString<T>(object obj, string title = null, bool printLog = false, bool stripHeader = false)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        StringBuilder sb = new StringBuilder();
        XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = stripHeader };
        using (XmlWriter writer = XmlWriter.Create(new StringWriter(sb), settings))
        {
            serializer.Serialize(writer, obj);
        }
        string xml = sb.ToString();
        if (printLog)
        {
            Debug.Log("[OGTechUtil] " + title + ":\n" + xml);
        }
        return xml;
    }

    /// <summary>
    /// "1,60,3,30" gives { 1, 60, 3, 30 }; null or empty gives an empty array.
    /// </summary>
    public static int[] ConvertStringtoIntArray(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new int[0];
        }
        string[] parts = str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = int.Parse(parts[i].Trim());
        }
        return result;
    }
}
