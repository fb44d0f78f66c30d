/*
 * Loads localized strings from each resource named in textFiles under the Text folder into one
 * static dictionary keyed by text ID. GetText then returns the English or Thai variant chosen by
 * currentLang. Init must run before the first GetText, or every lookup fails with a missing key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TextManager : MonoBehaviour
{
    [NonSerialized]
    public static string currentLang = "EN";

    [NonSerialized]
    private static string[] textFiles = new string[1] { "dialog1" };

    [NonSerialized]
    private static Dictionary<string, Text> allText = new Dictionary<string, Text>();

    public static void Init()
    {
        foreach (string objectToLoad in textFiles)
        {
            LocalizeData localizeData = new LocalizeData();
            TextAsset textAsset =
                Resources.Load("Text/" + objectToLoad) as TextAsset;
            localizeData.Init(textAsset.text);
            foreach (Text text in localizeData.textList)
            {
                try
                {
                    // Dictionary.Add throws on a repeated ID. The exception is caught and logged,
                    // so the first text loaded under that ID is kept, and calling Init twice
                    // leaves the existing entries unchanged.
                    allText.Add(text.ID, text);
                }
                catch (Exception)
                {
                    Debug.Log("TextManager: Init: Duplicate key");
                }
            }
        }
    }

    public static string GetText(string id)
    {
        string text = null;
        // A language other than "EN" or "TH" returns null; an unknown ID throws
        // KeyNotFoundException.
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
}
