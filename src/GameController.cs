/*
 * Runs a battle scene: builds the player's skill buttons and the enemies from DataManager tables,
 * plays the opening dialog, keeps skill buttons disabled while unaffordable or used up, and shows
 * the bonus-round and final-round banner. Awake stores this component in a static field used by
 * the static helpers and loads the profile. Start reads the current stage, stops the pause and
 * potion button animators, then runs SetUpData and disables the player and enemies. The dialog
 * steps through currentDialog 0, 1 and 2, and Update restarts SetupDialogData on a mouse release
 * once GoNextDialog has set showDialog. The remaining public methods forward one action to every
 * skill or every enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Holds only the buttons built in SetUpData, so skills 6, 13 and 20 never appear here and the
    /// batch methods skip them.
    /// </summary>
    public List<Skill> skills;
    public Enemy[] enemies;
    public UISprite aliceImgSpr;
    public UISprite bossImgSprite;
    public UILabel bossNameLabel;
    public UILabel conversationLabel;
    public GameObject dialogPanel;
    public Animator pauseButtonAnimator;
    public Animator HpPotionButtonAnimator;
    public Animator MpPotionButtonAnimator;
    public UILabel bonusRoundLB;

    /// <summary>
    /// Parsed from the stage's Monsters string; entry i configures enemies[i].
    /// </summary>
    private string[] monsterIDs;
    private StageAnimation stage;
    private Player player;
    private string[] skillIDs;
    [System.NonSerialized]
    private static GameController instance;
    private int currentStage;
    public GameObject skillGrid;
    public GameObject skillPrefab;
    /// <summary>
    /// Set by GoNextDialog and cleared at the start of SetupDialogData, so clicks are ignored while
    /// a dialog step is waiting.
    /// </summary>
    private bool showDialog;
    /// <summary>
    /// Step 0 shows the player's line, 1 the boss's line, and 2 closes the dialog and reveals the
    /// battle UI.
    /// </summary>
    private int currentDialog;
    /// <summary>
    /// Every owned skill id, including 6, 13 and 20, which get no button.
    /// </summary>
    private List<int> skillIDList;

    
    
    /// <summary>
    /// True when the player owns skill 13, which has no button of its own; needs Awake and
    /// SetUpData to have run.
    /// </summary>
    public static bool GetHaveSkillUpDamage(){
        return instance.skillIDList.Contains(13);
    }
    
 
    
    
    public virtual void Awake()
    {
        instance  = this;
        DataManager.LoadProfile();
    }

 
    public virtual void Start()
    {
        AdManager.ShowInterstitial();
        // Used as the index into DataManager.stage.stageList by SetUpData and the dialog.
        currentStage = CurrentStageInfo.currentStageInfo.ID;
        pauseButtonAnimator.enabled = false;
        HpPotionButtonAnimator.enabled = false;
        MpPotionButtonAnimator.enabled = false;
        SetUpData();
        // The player is fetched after SetUpData; Update reads player.mp, so it needs Start to have
        // finished.
        player = (Player)GetComponent(typeof(Player));
        player.Disable();
        stage  = (StageAnimation)GetComponent(typeof(StageAnimation));
        DisableEnemies();

    }

    
    public virtual void SetUpData()
    {
        // The coroutine runs synchronously up to its first wait, so dialog step 0 is already shown
        // before the skill buttons are built.
        StartCoroutine(SetupDialogData());
        
        skills = new List<Skill>();
        // Skills is a comma-separated id list; for example "0,6,3" yields three entries, and
        // int.Parse throws on an empty or non-numeric entry.
        skillIDs = DataManager.player.Skills.Split(","[0]);
        skillIDList = new List<int>();
        int i;
        int skillID;
        for (i=0;i<skillIDs.Length;++i){
            skillIDList.Add(int.Parse(skillIDs[i]));
            // Ids 6, 13 and 20 are recorded in skillIDList but get no button.
            if (
                int.Parse(skillIDs[i])==6
                || 
                int.Parse(skillIDs[i])==13
                || 
                int.Parse(skillIDs[i])==20
            )
            {
                continue;
            }
            GameObject skillObject = NGUITools.AddChild(skillGrid, skillPrefab);
            // The name uses the loop position, not the skill id, so alphabetic grid sorting keeps
            // the owned order; "0,6,3" gives skill-00 for id 0 and skill-02 for id 3, with no
            // skill-01.
            string gridIndex = i.ToString("00");
            
            skillObject.name = "skill-" + gridIndex;
            Skill skill = (Skill) skillObject.GetComponent(typeof(Skill));
            skillID = int.Parse(skillIDs[i]);
            skill.id = skillID;
            skill.entityName = DataManager.playerSkill.playerSkillList[skillID].Name;
            skill.skillSprite.spriteName = DataManager.playerSkill.playerSkillList[skillID].Name;
            skill.ability = DataManager.playerSkill.playerSkillList[skillID].Description;
            skill.mp = DataManager.playerSkill.playerSkillList[skillID].MP;
            skill.minDamage = DataManager.playerSkill.playerSkillList[skillID].MinDamage;
            skill.maxDamage = DataManager.playerSkill.playerSkillList[skillID].MaxDamage;
            // A limit of -1 means unlimited uses in Update's check.
            skill.limit = DataManager.playerSkill.playerSkillList[skillID].TimesPerStage;
            skills.Add(skill);
        }
		
        skillGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Alphabetic;


        // Buttons become usable one second after setup.
        Invoke("EnableSkills",1);
        monsterIDs = DataManager.stage.stageList[currentStage].Monsters.Split(","[0]);
		
        // Every slot is hidden and marked dead first, then only the first monsterIDs.Length slots
        // are reused, so a stage must list no more monsters than there are slots.
        for (i=0;i<enemies.Length;i++){
            enemies[i].gameObject.SetActive(false);
            enemies[i].alive = false;
        }
        for (i=0;i<monsterIDs.Length;++i){
            // skillID is reused here to hold a monster id.
            skillID = int.Parse(monsterIDs[i]);
            enemies[i].gameObject.SetActive(true);
            enemies[i].entityName = DataManager.monster.monsterList[skillID].Name;
            enemies[i].hp = DataManager.monster.monsterList[skillID].HP;
            enemies[i].maxHp = enemies[i].hp;
            enemies[i].type = DataManager.monster.monsterList[skillID].Type;
            enemies[i].skillType = DataManager.monster.monsterList[skillID].Skill;
            enemies[i].damageMin = DataManager.monster.monsterList[skillID].MinDamage;
            enemies[i].damageMax = DataManager.monster.monsterList[skillID].MaxDamage;
            ((UISprite)enemies[i].button.GetComponent(typeof(UISprite))).spriteName = DataManager.monster.monsterList[skillID].Name;
            enemies[i].alive = true;
            // A skillType of -1 means the monster has no skill, so its description is empty and
            // skillEffect is left unchanged.
            if (enemies[i].skillType!=-1){
                int idx = DataManager.monster.monsterList[skillID].Skill;
                // Skills whose ID is 60 to 69 show their damage plus a yellow description, using
                // NGUI's [fffc00]...[-] colour tags; AllMonsterDamage skills show the whole
                // description in yellow.
                if(DataManager.monsterSkill.monsterSkillList[idx].ID>=60
                   && DataManager.monsterSkill.monsterSkillList[idx].ID<=69)
                    enemies[i].skill = "Damage: " + DataManager.monsterSkill.monsterSkillList[idx].Damage + "[fffc00] (" + DataManager.monsterSkill.monsterSkillList[idx].Description + ")[-]";
                else if(DataManager.monsterSkill.monsterSkillList[idx].Target=="AllMonsterDamage")
                    enemies[i].skill = "[fffc00]" + DataManager.monsterSkill.monsterSkillList[idx].Description + "[-]";
                else
                    enemies[i].skill = DataManager.monsterSkill.monsterSkillList[idx].Description;
                enemies[i].skillEffect = DataManager.monsterSkill.monsterSkillList[idx].Damage;
            }else{
                enemies[i].skill = string.Empty;
            }
        }
    }
    
    /// <summary>
    /// Each frame disables skills that cost more MP than the player has or are used up; for
    /// example, limit 2 with used 2 disables the button. Only EnableSkills turns them back on.
    /// </summary>
    public virtual void Update()
    {
        foreach (Skill skill in skills)
        {
            if (skill.mp > player.mp || (skill.used >= skill.limit && skill.limit != -1))
            {
                skill.Disable();
            }
        }

        if (showDialog && Input.GetMouseButtonUp(0))
        {
            StartCoroutine(SetupDialogData());
        }
    }
    
    /// <summary>
    /// Waits one second, starts hiding the UI, then waits 1.4 seconds before loading the Result
    /// scene.
    /// </summary>
    public virtual IEnumerator End()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(stage.HideUI());
        yield return new WaitForSeconds(1.4f);
        Application.LoadLevel("Result");
    }
    
    // Method Public

    public virtual void DisableEnemies()
    {
        foreach (var enemy in enemies)
        {
            enemy.Disable();
        }     
    }
    
    public virtual void EnableEnemies()
    {
        foreach (var enemy in enemies)
        {
            enemy.Enable();
        }     
    }
    
    public virtual void DebuffEnemies(int point)
    {
        foreach (var enemy in enemies)
        {
            enemy.AddDebuff(point);
        }
    }
    
    public virtual void DisableSkills()
    {
        foreach (Skill skill in skills)
        {
            skill.Disable();
        }
    }
    
    /// <summary>
    /// Called by Invoke one second after setup; Update may disable a button again on the next
    /// frame.
    /// </summary>
    public virtual void EnableSkills()
    {
        foreach (Skill skill in skills)
        {
            skill.Enable();
            skill.HideClosePanel();
        }
    }
    
    public virtual void AddBuff(int point)
    {
        foreach (Skill skill in skills)
        {
            skill.AddBuff(point);
        }
    }
    
    public virtual void RemoveBuff()
    {
        foreach (Skill skill in skills)
        {
            skill.RemoveBuff();
        }
    }
    
    public virtual void DealMaxDamage()
    {
        foreach (Skill skill in skills)
        {
            skill.DealMaxDamage();
        }
    }
    
   
    
    /// <summary>
    /// Steps 0 and 1 wait one second and then call GoNextDialog. Step 2 ends with yield break and
    /// never calls it, so showDialog stays false and further clicks are ignored.
    /// </summary>
    public virtual IEnumerator SetupDialogData()
    {
        showDialog = false;
        switch (currentDialog)
        {
            case 0:
                dialogPanel.SetActive(true);
                conversationLabel.text =
                    DataManager.dialog.dialogList[DataManager.stage.stageList[currentStage].PlayerText].Say;
                bossNameLabel.text = "Alice";
                // The boss portrait and name come from the first id in the stage's Monsters list.
                bossImgSprite.spriteName =
                    DataManager.monster.monsterList[
                        int.Parse(DataManager.stage.stageList[currentStage].Monsters.Split(","[0])[0])].Name;
                // The speaker's portrait is scaled to full size; in step 1 the player shrinks to
                // 0.8 while the boss grows to 1.
                TweenScale.Begin(aliceImgSpr.transform.parent.gameObject, 0.5f,
                    new Vector3(1f, 1f, 1f));
                break;
            case 1:
                conversationLabel.text =
                    DataManager.dialog.dialogList[DataManager.stage.stageList[currentStage].BossText].Say;
                bossNameLabel.text =
                    DataManager.monster.monsterList[
                        int.Parse(DataManager.stage.stageList[currentStage].Monsters.Split(","[0])[0])].Name;
                TweenScale.Begin(aliceImgSpr.transform.parent.gameObject, 0.5f,
                    new Vector3(0.8f, 0.8f, 1f));
                TweenScale.Begin(bossImgSprite.transform.parent.gameObject, 0.5f,
                    new Vector3(1, 1, 1));
                break;
            case 2:
                dialogPanel.SetActive(false);
                StartCoroutine(stage.ShowUI());
                pauseButtonAnimator.enabled = true;
                HpPotionButtonAnimator.enabled = true;
                MpPotionButtonAnimator.enabled = true;
                // For example, a BonusRound of 5 reads "Clear stage in 5 rounds."
                bonusRoundLB.text = "Clear stage in " + DataManager.stage.stageList[currentStage].BonusRound + " rounds.";
                bonusRoundLB.gameObject.SetActive(true);
                yield break;
            
            
        }
        
        yield return new WaitForSeconds(1);
        GoNextDialog();
     
    }

    /// <summary>
    /// Advances the step and arms showDialog, so the next mouse release in Update shows the next
    /// step.
    /// </summary>
    public virtual void GoNextDialog()
    {
        StopCoroutine("SetupDialogData"); 
        currentDialog++;
        showDialog = true;
    }
    
    
    public virtual void NextStepShowRoundByScript()
    {
        // Started by name so that StopCoroutine with the same name can stop it.
        StartCoroutine("NextStepShowRound");
    }

    /// <summary>
    /// After one second, a fully opaque banner is collapsed by swapping each tween's from and to
    /// and playing toward the new target, and the SpriteBlack fade starts. A fully transparent
    /// banner is hidden, and any partial alpha does nothing.
    /// </summary>
    public virtual IEnumerator NextStepShowRound()
    {
        yield return new WaitForSeconds(1.0f);
        if (bonusRoundLB.color.a == 1.0f)
        {
            Debug.Log("set 2");
            TweenWidth tw = (TweenWidth)bonusRoundLB.gameObject.GetComponent(typeof(TweenWidth));
            int tw_to = tw.to;
            int tw_from = tw.from;
            tw.to = tw_from;
            tw.from = tw_to;
            TweenWidth.Begin(bonusRoundLB, 0.5f, tw.to);
            TweenHeight th = (TweenHeight)bonusRoundLB.gameObject.GetComponent(typeof(TweenHeight));
            tw_to = th.to;
            tw_from = th.from;
            th.to = tw_from;
            th.from = tw_to;
            TweenHeight.Begin(bonusRoundLB, 0.5f, th.to);
            TweenAlpha ta = (TweenAlpha)bonusRoundLB.gameObject.GetComponent(typeof(TweenAlpha));
            // Alpha is cast to int, so fractional values truncate: 0.5 becomes 0, while a 0 to 1
            // tween becomes 1 to 0.
            tw_to = (int) ta.to;
            tw_from = (int) ta.from;
            ta.to = tw_from;
            ta.from = tw_to;
            TweenAlpha.Begin(bonusRoundLB.gameObject, 0.5f, ta.to);
          
            AlphaBlack black = (AlphaBlack)GameObject.Find("SpriteBlack").GetComponent(typeof(AlphaBlack));
            black.StartFade();
            
        }else if (bonusRoundLB.color.a == 0)
        {
            Debug.Log("set end");
            bonusRoundLB.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Uses the same swap as NextStepShowRound; the swapped values stay on the tween components, so
    /// each call of either method plays in the opposite direction to the one before.
    /// </summary>
    public static void StartShowLastRound()
    {
        instance.bonusRoundLB.text = "Final Round !!";
        instance.bonusRoundLB.gameObject.SetActive(true);
        TweenWidth tw = (TweenWidth)instance.bonusRoundLB.gameObject.GetComponent(typeof(TweenWidth));
        int tw_to = tw.to;
        int tw_from = tw.from;
        tw.to = tw_from;
        tw.from = tw_to;
        TweenWidth.Begin(instance.bonusRoundLB, 0.5f, tw.to);
        TweenHeight th = (TweenHeight)instance.bonusRoundLB.gameObject.GetComponent(typeof(TweenHeight));
        tw_to = th.to;
        tw_from = th.from;
        th.to = tw_from;
        th.from = tw_to;
        TweenHeight.Begin(instance.bonusRoundLB, 0.5f, th.to);
        TweenAlpha ta = (TweenAlpha)instance.bonusRoundLB.gameObject.GetComponent(typeof(TweenAlpha));
        tw_to = (int) ta.to;
        tw_from = (int) ta.from;
        ta.to = tw_from;
        ta.from = tw_to;
        TweenAlpha.Begin(instance.bonusRoundLB.gameObject, 0.5f, ta.to);
    }
    
    
}
