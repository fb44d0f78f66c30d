using System;
using System.Xml.Serialization;

[Serializable]
public class ShareObject
{
    /// <summary>
    /// ID is an attribute. "[score]" in a Description is replaced by the score when posted.
    /// </summary>
    [XmlAttribute("ID")] public string ID;
    public string Description;
    public string Link;
    public string Name;
    public string Picture;
    public string Caption;
}
