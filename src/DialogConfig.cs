/*
 * Loads and saves a list of dialog lines as XML: Init(string) parses a DialogConfig document and
 * copies its fields into this instance, and GetXML writes this instance back out. Each Dialog
 * carries its ID as an XML attribute and its text as a Say child element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("DialogConfig")]
public class DialogConfig
{
    [XmlElement("Dialog")] public List<Dialog> dialogList = new List<Dialog>();

    public virtual void Init() {}

    /// <summary>
    /// Deserializes into a separate object first and only then copies its fields over this one, so
    /// malformed XML makes Deserialize throw before this instance is changed.
    /// </summary>
    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(DialogConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as DialogConfig;
        UpdateForType(typeof(DialogConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(DialogConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, DialogConfig source, DialogConfig destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }
}

[Serializable]
public class Dialog
{
    [XmlAttribute("ID")] public int ID;
    public string Say;
}
