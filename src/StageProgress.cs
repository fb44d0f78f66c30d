using System;
using System.Xml.Serialization;

[Serializable]
public class StageProgress
{
    /// <summary>
    /// ID is the stage ID (an attribute); Progress is 0 until the stage is first won, then 1.
    /// </summary>
    [XmlAttribute("ID")] public int ID;
    public int Part;
    public int Progress;
}
