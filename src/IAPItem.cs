using System;
using System.Xml.Serialization;

[Serializable]
public class IAPItem
{
    /// <summary>
    /// ID is the store's product id (an attribute). Consumable is compared as text, "true" or
    /// "false".
    /// </summary>
    [XmlAttribute("ID")] public string ID;
    public int Credit;
    public string Consumable;
}
