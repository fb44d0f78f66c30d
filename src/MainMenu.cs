/*
 * Drives a Unity stage-select screen for the part whose number is in the static partSelected.
 * Start gathers that part's stages from DataManager and picks the stage to show from the player's
 * saved progress. It then fills the labels, sets the navigation buttons and plays an intro
 * slide-in. SelectStage runs as a coroutine and branches on the clicked object's name: Next and
 * Back move stageIndex and refresh the view, while Play, PrevScene and UpSkill play the exit tween
 * and then load another scene. stageIndex and stageInThisPartList are shared by every method, so
 * the list must be filled before anything indexes into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so the value stays set across scene loads. It chooses both the background and which
    /// stages are listed.
    /// </summary>
    [System.NonSerialized]
    public static int partSelected;
    public UILabel labelMoney;
    public UILabel labelStage;
    public UILabel labelReward;
    public UILabel labelBonus;
    public UILabel labelBonusText;
    public UILabel labelBossName;
    public UILabel labelPartName;
    public UISprite spriteBoss;
    public GameObject[] animat;
    public UIButton buttonNext;
    public UIButton buttonBack;
    public UIButton buttonMainMenu;
    public GameObject buttonPlayPanel;
    public UITexture bg;
    /// <summary>
    /// Indexed by part number; Start only uses it when there is an entry for partSelected.
    /// </summary>
    public List<Texture> bgList;
    private AudioController sfx;
    private int stageIndex;
    private string[] monsterIDs;
    private AlphaBlack black;
    /// <summary>
    /// Filled once in Start, in the order of DataManager.stage.stageList; stageIndex is a position
    /// in this list.
    /// </summary>
    private List<Stage> stageInThisPartList = new List<Stage>();

    public void Awake()
    {
        // Loads the profile in Awake so DataManager.player is ready before Start reads progress
        // and money.
        DataManager.LoadProfile();
    }

    public void Start()
    {
        stageIndex = 0;
        GameObject go = GameObject.Find("BGM");
        sfx = go.GetComponent<AudioController>();
        black = GameObject.Find("TextureBlack").GetComponent<AlphaBlack>();
        black.StartFade();
        sfx.PlayMusic(0);
        buttonMainMenu.isEnabled = false;
        if (bgList.Count > partSelected)
        {
            bg.mainTexture = bgList[partSelected];
        }
        // Order matters: the list must exist before the index is chosen, and both must exist
        // before Description and StatusButtonStage read stageInThisPartList[stageIndex].
        SetupStageInPart();
        CheckCurrentStageIndex();
        Description();
        StatusButtonStage();
        StartCoroutine(StartAnimat());
    }

    /// <summary>
    /// Next and Back do no bounds check here; they rely on StatusButtonStage disabling the button
    /// at either end.
    /// </summary>
    public IEnumerator SelectStage(GameObject sender)
    {
        if (sender.name == "Image Button_Next")
        {
            sfx.PlaySound("tapbutton");
            stageIndex++;
            Description();
            StatusButtonStage();
        }
        if (sender.name == "Image Button_Back")
        {
            sfx.PlaySound("tapbutton");
            stageIndex--;
            Description();
            StatusButtonStage();
        }
        if (sender.name == "Image Button_Play")
        {
            sfx.PlaySound("confirm");
            CurrentStageInfo.SettingStage(stageIndex, stageInThisPartList[stageIndex]);
            DataManager.SaveProfile();
            EndAnimat();
            // The 0.4 s wait lets EndAnimat's 0.3 s tweens and fade finish before the scene
            // changes.
            yield return new WaitForSeconds(0.4f);
            // A profile whose IsNewProfile is 0 is sent to the tutorial instead of gameplay.
            if (DataManager.player.IsNewProfile == 0)
            {
                Application.LoadLevel("Tutorial");
            }
            else
            {
                Application.LoadLevel("GamePlay");
            }
        }
        if (sender.name == "Image Button_PrevScene")
        {
            sfx.PlaySound("tapbutton");
            EndAnimat();
            yield return new WaitForSeconds(0.4f);
            Application.LoadLevel("Lobby");
        }
        if (sender.name == "Image Button_UpSkill")
        {
            sfx.PlaySound("tapbutton");
            EndAnimat();
            yield return new WaitForSeconds(0.4f);
            Application.LoadLevel("SkillPlayer");
        }
    }

    public void StatusButtonStage()
    {
        // Next is disabled on the last stage, or when the shown stage has progress 0. This stops
        // browsing past the first uncleared stage. A null progress entry does not block it.
        StageProgress stageInfo = DataManager.player.GetStageProgressByID(stageInThisPartList[stageIndex]);
        //buttonNext//
        if (stageIndex >= (stageInThisPartList.Count - 1) || (stageInfo != null && stageInfo.Progress == 0))
            buttonNext.isEnabled = false;
        else
            buttonNext.isEnabled = true;
        //buttonBack//
        if (stageIndex <= 0)
            buttonBack.isEnabled = false;
        else
            buttonBack.isEnabled = true;
    }

    public void Description()
    {
        StageProgress stageInfo = DataManager.player.GetStageProgressByID(stageInThisPartList[stageIndex]);
        // Monsters is a comma-separated ID list, and only the first ID is used as the boss. For
        // example, "3,5,7" gives id 3, which indexes monsterList.
        monsterIDs = stageInThisPartList[stageIndex].Monsters.Split(","[0]);
        int id = int.Parse(monsterIDs[0]);
        labelPartName.text = "" + SetupPartName();
        labelMoney.text = "" + DataManager.player.Money;
        // Shown as part and stage, both 1-based. For example, part 0 at index 2 shows "1 - 3".
        labelStage.text = "" + (stageInThisPartList[stageIndex].Part + 1) + " - " + (stageIndex + 1);
        // Stages with progress above 0 show 10% of the reward, using integer math. For example,
        // Reward 255 gives 2550 / 100 = 25.
        if (stageInfo.Progress > 0)
        {
            labelReward.text = "Reward : " + ((stageInThisPartList[stageIndex].Reward) * 10 / 100);
            labelBonus.text = "Bonus   : " + ((stageInThisPartList[stageIndex].Bonus) * 10 / 100);
        }
        else
        {
            labelReward.text = "Reward : " + stageInThisPartList[stageIndex].Reward;
            labelBonus.text = "Bonus   : " + stageInThisPartList[stageIndex].Bonus;
        }
        labelBonusText.text = "Clear stage in " + stageInThisPartList[stageIndex].BonusRound + " rounds";
        labelBossName.text = DataManager.monster.monsterList[id].Name;
        spriteBoss.spriteName = DataManager.monster.monsterList[id].Name;
    }

    public string SetupPartName()
    {
        // Maps part numbers 0–2 to names; any other part shows "COMING SOON".
        if (stageInThisPartList[stageIndex].Part == 0)
            return "MUSHROOM FOREST";
        else if (stageInThisPartList[stageIndex].Part == 1)
            return "THE FORBIDDEN RUINS";
        else if (stageInThisPartList[stageIndex].Part == 2)
            return "QUEER";
        else
            return "COMING SOON";
    }

    public void SetupStageInPart()
    {
        foreach (Stage stage in DataManager.stage.stageList)
        {
            if (stage.Part == partSelected)
            {
                stageInThisPartList.Add(stage);
            }
        }
    }

    /// <summary>
    /// Walks the saved progress entries for this part, counting them. The first entry with progress
    /// 0 sets the index by finding its stage (stageList[ID]) in the part list.
    /// </summary>
    public void CheckCurrentStageIndex()
    {
        int count = 0;
        foreach (StageProgress stageProgress in DataManager.player.stageProgressList)
        {
            if (stageProgress.Part == partSelected)
            {
                count++;
                if (stageProgress.Progress == 0)
                {
                    stageIndex = stageInThisPartList.IndexOf(DataManager.stage.stageList[stageProgress.ID]);
                    return;
                }
            }
        }
        // With no uncleared entry, the count of entries becomes the index, capped at the last
        // stage. For example, with 5 stages, 3 entries give index 3 and 5 entries give index 4.
        if (count < (stageInThisPartList.Count - 1))
            stageIndex = count;
        else
            stageIndex = stageInThisPartList.Count - 1;
    }

    /// <summary>
    /// Needs at least nine animat entries. It first snaps each one off-screen with zero-length
    /// tweens, then slides them in on a staggered schedule.
    /// </summary>
    public IEnumerator StartAnimat()
    {
        TweenPosition.Begin(animat[0], 0f, new Vector3(0, 670, 0));
        TweenPosition.Begin(animat[1], 0f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[2], 0f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[3], 0f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[4], 0f, new Vector3(-90, 0, 0));
        TweenPosition.Begin(animat[5], 0f, new Vector3(342, 405, 0));
        TweenPosition.Begin(animat[6], 0f, new Vector3(-60, 0, 0));
        TweenPosition.Begin(animat[7], 0f, new Vector3(60, 0, 0));
        TweenPosition.Begin(animat[8], 0f, new Vector3(250, 0, 0));
        TweenAlpha.Begin(animat[6], 0f, 0f);
        TweenAlpha.Begin(animat[7], 0f, 0f);
        yield return new WaitForSeconds(0.1f);
        // The top element overshoots to y = -10 and settles at 0 later, once the three staggered
        // elements (0.1 s apart) are in place.
        TweenPosition.Begin(animat[0], 0.5f, new Vector3(0, -10, 0));
        for (int i = 1; i <= 3; i++)
        {
            TweenPosition.Begin(animat[i], 0.4f, new Vector3(0, 0, 0));
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.3f);
        TweenPosition.Begin(animat[0], 0.2f, new Vector3(0, 0, 0));
        TweenAlpha.Begin(animat[6], 0.4f, 1f);
        TweenAlpha.Begin(animat[7], 0.4f, 1f);
        TweenPosition.Begin(animat[6], 0.4f, new Vector3(0, 0, 0));
        TweenPosition.Begin(animat[7], 0.4f, new Vector3(0, 0, 0));
        yield return new WaitForSeconds(0.1f);
        TweenPosition.Begin(animat[4], 0.4f, new Vector3(0, 0, 0));
        TweenPosition.Begin(animat[5], 0.4f, new Vector3(342, 327, 0));
        TweenPosition.Begin(animat[8], 0.4f, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Sends each element back to the same off-screen positions Start began from, over 0.3 s, while
    /// fading the screen to black.
    /// </summary>
    public void EndAnimat()
    {
        TweenPosition.Begin(animat[0], 0.3f, new Vector3(0, 670, 0));
        TweenPosition.Begin(animat[1], 0.3f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[2], 0.3f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[3], 0.3f, new Vector3(0, -65, 0));
        TweenPosition.Begin(animat[4], 0.3f, new Vector3(-90, 0, 0));
        TweenPosition.Begin(animat[5], 0.3f, new Vector3(342, 405, 0));
        TweenPosition.Begin(animat[6], 0.3f, new Vector3(-60, 0, 0));
        TweenPosition.Begin(animat[7], 0.3f, new Vector3(60, 0, 0));
        TweenPosition.Begin(animat[8], 0.3f, new Vector3(250, 0, 0));
        black.EndFade();
        TweenAlpha.Begin(animat[6], 0.3f, 0f);
        TweenAlpha.Begin(animat[7], 0.3f, 0f);
    }
}
