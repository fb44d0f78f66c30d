using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("AppConfig")]
public class AppConfig
{
    /// <summary>
    /// Key and secret sent with every server call; serverURL is the server's base address.
    /// </summary>
    public string appKey;
    public string appSecret;
    public string serverURL;

    /// <summary>
    /// DTDs are ignored and no resolver is set, so external references in the XML are not fetched.
    /// </summary>
    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(AppConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as AppConfig;
        // Copies every field from the parsed object into this one, keeping this instance.
        UpdateForType(typeof(AppConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(AppConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, AppConfig source, AppConfig destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }
}
