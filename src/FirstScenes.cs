/*
 * Loads the saved profile at launch, then asynchronously opens the intro story scene for a profile
 * marked new (0) or the title scene otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class FirstScenes : MonoBehaviour
{
    [NonSerialized]
    public static bool isPlayOnce;

    public virtual void Start()
    {
        DataManager.LoadProfile();
        if (DataManager.player.IsNewProfile == 0)
        {
            Application.LoadLevelAsync("Story_0BeforeTitle");
        }
        else
        {
            Application.LoadLevelAsync("Title");
        }
    }
}
