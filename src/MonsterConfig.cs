/*
 * Reads and writes the monster table as XML, one Monster element per entry under a MonsterConfig
 * root, with ID as an attribute and the stats as child elements. Init(string) parses into a fresh
 * object and pulls its fields into this one through UpdateForType, while GetXML serializes the
 * current state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("MonsterConfig")]
public class MonsterConfig
{
    [XmlElement("Monster")] public List<Monster> monsterList = new List<Monster>();

    public virtual void Init() {}

    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(MonsterConfig));
        // Document type definitions are skipped and no external resource is resolved while the
        // text is read.
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as MonsterConfig;
        UpdateForType(typeof(MonsterConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(MonsterConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, MonsterConfig source, MonsterConfig destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        // Each field is copied by reference, so after Init this instance shares the parsed
        // monsterList rather than holding its own copy.
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }
}

[Serializable]
public class Monster
{
    [XmlAttribute("ID")] public int ID;
    public string Name;
    public string Type;
    public int Skill;
    public int HP;
    public int MinDamage;
    public int MaxDamage;
    public string Target;
}
