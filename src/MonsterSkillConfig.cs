/*
 * Holds monster skill definitions loaded from XML, each with an ID attribute, a description, a
 * damage value and a target string. Data enters through Init(string), which deserializes a whole
 * MonsterSkillConfig and copies its fields into this instance, and leaves through GetXML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("MonsterSkillConfig")]
public class MonsterSkillConfig
{
    [XmlElement("MonsterSkill")] public List<MonsterSkill> monsterSkillList = new List<MonsterSkill>();

    public virtual void Init() {}

    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(MonsterSkillConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as MonsterSkillConfig;
        UpdateForType(typeof(MonsterSkillConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        // Writes through a StringWriter, so the XML declaration in the returned text names UTF-16
        // as its encoding.
        var xmlSerializer = new XmlSerializer(typeof(MonsterSkillConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, MonsterSkillConfig source, MonsterSkillConfig destination)
    {
        // Collects both public and non-public instance fields of the given type, so a field added
        // to the class later is copied by Init without any change here.
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }
}

[Serializable]
public class MonsterSkill
{
    [XmlAttribute("ID")] public int ID;
    public string Description;
    public int Damage;
    public string Target;
}
