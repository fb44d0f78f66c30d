using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TextManager : MonoBehaviour
{
    public TextManager()
    {
    }

    [NonSerialized]
    public static string currentLang = "EN";

    [NonSerialized]
    private static string[] textFiles = new string[1] { "dialog1" };

    [NonSerialized]
    private static Dictionary<string, Text> allText = new Dictionary<string, Text>();

    /// <summary>
    /// Loads each file from Resources/Text; a missing asset throws. When an ID repeats, the first
    /// entry is kept and the later one is logged and skipped.
    /// </summary>
    public static void Init()
    {
        int num = 0;
        string[] array = textFiles;
        for (int length = array.Length; num < length; num++)
        {
            string objectToLoad = array[num];
            LocalizeData localizeData = new LocalizeData();
            TextAsset textAsset =
                Resources.Load(RuntimeServices.op_Addition("Text/", objectToLoad)) as TextAsset;
            localizeData.Init(textAsset.text);
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(localizeData.textList);
            while (enumerator.MoveNext())
            {
                Text text = (Text)RuntimeServices.Coerce(enumerator.Current, typeof(Text));
                try
                {
                    allText.Add(text.ID, text);
                    UnityRuntimeServices.Update(enumerator, text);
                }
                catch (Exception)
                {
                    Debug.Log("TextManager: Init: Duplicate key");
                }
            }
        }
    }

    /// <summary>
    /// Throws for an unknown id; for a language other than EN or TH it returns null.
    /// </summary>
    public static string GetText(string id)
    {
        string text = null;
        if (currentLang == "EN")
        {
            text = allText[id].EN;
        }
        else if (currentLang == "TH")
        {
            text = allText[id].TH;
        }

        return text;
    }

    public virtual void Main()
    {
    }
}
