using System;
using System.Xml.Serialization;

[Serializable]
public class Text
{
    /// <summary>
    /// ID is an attribute; EN and TH hold the line in each language.
    /// </summary>
    [XmlAttribute("ID")] public string ID;
    public string EN;
    public string TH;
}
