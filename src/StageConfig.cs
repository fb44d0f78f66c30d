/*
 * Reads and writes stage definitions as XML, each Stage giving its ID as an attribute and its
 * part, monster string, bonus, reward and text numbers as child elements. Init(string) parses a
 * full StageConfig and copies its fields into this instance through UpdateForType, and GetXML
 * serializes the current state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("StageConfig")]
public class StageConfig
{
    [XmlElement("Stage")] public List<Stage> stageList = new List<Stage>();

    /// <summary>
    /// The parameterless Init does nothing; data arrives only through Init(string).
    /// </summary>
    public virtual void Init() {}

    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(StageConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as StageConfig;
        // Replaces stageList wholesale with the parsed list rather than merging, so stages loaded
        // earlier are dropped.
        UpdateForType(typeof(StageConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(StageConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, StageConfig source, StageConfig destination)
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
public class Stage
{
    [XmlAttribute("ID")] public int ID;
    public int Part;
    public string Monsters;
    public int BonusRound;
    public int Reward;
    public int Bonus;
    public int PlayerText;
    public int BossText;
}
