using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("PlayerProfile")]
public class PlayerProfile
{
    /// <summary>
    /// IsNewProfile is 0 until the tutorial or the lobby has been seen. Skills holds owned player
    /// skill ids, comma-separated ("0,1,3"). achievements and stageProgressList are wrapped in an
    /// element of their own name.
    /// </summary>
    public int IsNewProfile;
    public int Money;
    public int HP;
    public int MP;
    public int HpPotionAmount;
    public int MpPotionAmount;
    public string Skills;
    [XmlArray("achievements")] [XmlArrayItem("Achievement")]
    public List<string> achievements = new List<string>();
    [XmlArray("stageProgressList")] [XmlArrayItem("StageProgress")]
    public List<StageProgress> stageProgressList = new List<StageProgress>();

    /// <summary>
    /// DTDs are ignored and no resolver is set, so external references in the XML are not fetched.
    /// </summary>
    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(PlayerProfile));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as PlayerProfile;
        // Copies every field from the parsed object into this one, keeping this instance.
        UpdateForType(typeof(PlayerProfile), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(PlayerProfile));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, PlayerProfile source, PlayerProfile destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }

    /// <summary>
    /// The entry for the stage's ID; a stage with no entry gets a new one with Progress 0, which is
    /// added to stageProgressList and returned.
    /// </summary>
    public virtual StageProgress GetStageProgressByID(Stage stage)
    {
        foreach (var progress in stageProgressList)
        {
            if (progress.ID == stage.ID)
                return progress;
        }

        var added = new StageProgress { ID = stage.ID, Part = stage.Part, Progress = 0 };
        stageProgressList.Add(added);
        return added;
    }

    /// <summary>
    /// The stage of the entry with the highest ID (stage IDs equal list positions), or the first
    /// stage when there is no entry.
    /// </summary>
    public virtual Stage GetLastStage()
    {
        var lastID = -1;
        foreach (var progress in stageProgressList)
        {
            if (progress.ID > lastID)
                lastID = progress.ID;
        }

        return DataManager.stage.stageList[lastID < 0 ? 0 : lastID];
    }
}
