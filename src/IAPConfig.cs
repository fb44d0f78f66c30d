using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("IAPConfig")]
public class IAPConfig
{
    /// <summary>
    /// Item elements sit directly under the root; PurchaseManager buys index 0 (HP potion) and
    /// 1 (MP potion).
    /// </summary>
    [XmlElement("Item")] public List<IAPItem> items = new List<IAPItem>();

    /// <summary>
    /// DTDs are ignored and no resolver is set, so external references in the XML are not fetched.
    /// </summary>
    public virtual void Init(string xml)
    {
        var xmlSerializer = new XmlSerializer(typeof(IAPConfig));
        var settings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null
        };
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
        var parsed = xmlSerializer.Deserialize(reader) as IAPConfig;
        // Copies every field from the parsed object into this one, keeping this instance.
        UpdateForType(typeof(IAPConfig), parsed, this);
    }

    public virtual string GetXML()
    {
        var xmlSerializer = new XmlSerializer(typeof(IAPConfig));
        var sw = new System.IO.StringWriter();
        xmlSerializer.Serialize(sw, this);

        return sw.ToString();
    }

    public virtual void UpdateForType(Type type, IAPConfig source, IAPConfig destination)
    {
        var fields = type.GetFields(
            System.Reflection.BindingFlags.Instance |
            (System.Reflection.BindingFlags.Public |
             System.Reflection.BindingFlags.NonPublic));
        for (var i = 0; i < fields.Length; i++)
            fields[i].SetValue(destination, fields[i].GetValue(source));
    }
}
