/*
 * Loads the player's skill table from XML and answers type lookups by skill ID. Init(string)
 * deserializes a whole PlayerSkillConfig and copies its fields into this instance, GetXML
 * serializes it back, and GetSkillType scans the loaded list, so it sees only the skills present
 * after the last Init.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("PlayerSkillConfig")]
public class PlayerSkillConfig
{
    [XmlElement("PlayerSkill")] public List<PlayerSkill> playerSkillList = new List<PlayerSkill>();

    public virtual void Init() {}

    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(PlayerSkillConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as PlayerSkillConfig;
        UpdateForType(typeof(PlayerSkillConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(PlayerSkillConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, PlayerSkillConfig source, PlayerSkillConfig destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }

    /// <summary>
    /// Scans the list in order and returns the Type of the first skill whose ID matches, so when
    /// IDs repeat the earliest entry wins.
    /// </summary>
    public virtual string GetSkillType(int id)
    {
        foreach (var skill in playerSkillList)
        {
            if (skill.ID == id)
                return skill.Type;
        }

        // No match yields the four-letter string "null", not a null reference, so callers
        // comparing with null will not detect a missing skill.
        return "null";
    }
}

[Serializable]
public class PlayerSkill
{
    [XmlAttribute("ID")] public int ID;
    public string Type;
    public string Name;
    public string Image;
    public string Description;
    public int MinDamage;
    public int MaxDamage;
    public string Target;
    public int MP;
    public int TimesPerStage;
    public int UpgradeCost;
}
