/*
 * Runs the player's side of a turn-based battle. SetSkill highlights the valid targets, and
 * ClickPlayer or ClickEnemy applies the selected skill, spends its MP and resets the selection
 * through ClearSkill. Update checks the state every frame: when MP reaches zero it starts the
 * EnemyTurn coroutine and refills MP, and it ends the battle once no enemy is alive or player HP
 * drops to zero. EnemyTurn lets each living enemy attack in turn, then re-enables skills and
 * advances the round counter. After damaging skills, CheckAndUpdateEnemy kills every surviving
 * enemy that cannot harm the player.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActionController : MonoBehaviour {
	[HideInInspector]
	public GameObject enemySender;
	GameController game;    
	Player player;
	Skill selectedSkill;
	FxController effect;	
    AudioController sfx;
	/// <summary>
	/// Set when Update starts EnemyTurn and cleared at the end of that coroutine, so only one enemy
	/// turn runs at a time.
	/// </summary>
	bool onEnemyTurn;  
	bool onEnd;
    /// <summary>
    /// Counts consecutive zero rolls of skill 0; the third zero in a row is replaced by the skill's
    /// maxDamage.
    /// </summary>
    int zeroRollCount;
	/// <summary>
	/// Once skill 12 has been used, every later MP refill in Update also raises maxMp by one.
	/// </summary>
	bool onSkillID12;
	

	public GameController GameControl() {
		return game;
	}
	
	// Use this for initialization
	void Start () {
		game = GetComponent(typeof(GameController)) as GameController;
		player = GetComponent(typeof(Player)) as Player;
		effect = GetComponent(typeof(FxController)) as FxController;
        GameObject soundGameObject = GameObject.Find("BGM");
        sfx = soundGameObject.GetComponent(typeof(AudioController)) as AudioController;
		sfx.PlayMusic(CurrentStageInfo.currentStageInfo.Part + 1);
		soundGameObject.audio.Play();
	}

	public void SetSkill(Skill skill) {
		selectedSkill = skill;		
		
		// Ids 7 through 13 target the player, and every other id targets enemies.
		if (selectedSkill.id >= 7 && selectedSkill.id <= 13) {
			effect.ShowEffect("Target", true, player.gameObject);
			player.Enable();
			game.DisableEnemies();			
			
		} else {
			player.Disable();			
			game.EnableEnemies();	
			effect.ShowEffectAllEnemy("Target", true, game.enemies, selectedSkill.id);
		}
		
		game.DisableSkills();				
	}
	
	/// <summary>
	/// Returns to the neutral state: skill buttons on, targets off, highlights cleared. Both click
	/// handlers end here.
	/// </summary>
	public void ClearSkill() {		
		selectedSkill = null;
		player.Disable();		
		game.EnableSkills();		
		game.DisableEnemies();
		effect.ShowEffectAllEnemy("Target", false, game.enemies, -1);
		effect.ShowEffect("Target", false, player.gameObject);
	}

	public void ClickPlayer(GameObject sender) {
        sfx.PlaySound("enhance");
		// Random.Range with floats includes both ends, and rounding gives the ends half weight:
		// min 1 and max 3 yields 1 from [1,1.5), 2 from [1.5,2.5) and 3 from [2.5,3].
		int rndDamage = Mathf.RoundToInt(Random.Range(selectedSkill.minDamage * 1.0f, selectedSkill.maxDamage * 1.0f));
        if (selectedSkill.id == 7 || selectedSkill.id == 13)
        {           
            sfx.PlaySound("enhance002");
            game.AddBuff(rndDamage);
        }
        else if (selectedSkill.id == 10)
        {
            player.hp += 5;
            sfx.PlaySound("enhance004");
        }
        else if(selectedSkill.id == 8)
        {
            sfx.PlaySound("enhance001");
            player.mp += 3;
        }
        else if (selectedSkill.id == 11)
        {
            sfx.PlaySound("enhance001");
            player.TakeDamage(5);
            player.mp += 3;
        }
        else if (selectedSkill.id == 9)
        {
            sfx.PlaySound("enhance003");
            game.DealMaxDamage();
        }
		else if (selectedSkill.id == 12) 
		{
			sfx.PlaySound("enhance001");
			player.mp += 1;
			player.maxMp += 1;
			onSkillID12 = true;
		}

		effect.SkillEffect(selectedSkill.id);
        // The cost is taken after the effect, so skill 8 with cost 1 leaves MP one higher than
        // before, since the skill adds 3.
        player.mp -= selectedSkill.mp;
        player.UpdateUI();
		selectedSkill.used += 1;
		ClearSkill();
	}

	public void ClickEnemy(GameObject sender) {
		// The characters from position 12 onward are parsed as a one-based number, so a suffix of
		// 3 selects enemies[2]; a non-numeric suffix throws.
		int enemyIndex = int.Parse(sender.name.Substring(12)) - 1;
		int rndDamage = Mathf.RoundToInt(Random.Range(selectedSkill.minDamage * 1.0f, selectedSkill.maxDamage * 1.0f));

		//skip if target dead
		if (!game.enemies[enemyIndex].isShowTargetEffect) return;

		// The early return above leaves the skill selected and MP unspent.
		enemySender = sender;

		// Example: with skill 0, a first and second zero raise the count to 1 and then 2, and a
		// third zero deals maxDamage and resets the count. Any nonzero roll or any other skill
		// resets it.
		if (selectedSkill.id == 0) {

			if (rndDamage == 0) {				
				if (zeroRollCount == 2) {					
					rndDamage = selectedSkill.maxDamage;
					zeroRollCount = 0;	
				}				
				else { zeroRollCount++; }
			}
			else { zeroRollCount = 0; }
		}
        else { zeroRollCount = 0; }

        if ((selectedSkill.id == 0)||
			(selectedSkill.id == 1)||
			(selectedSkill.id == 3)||
			(selectedSkill.id == 5))
		{
			// The upgrade bonus of +1 applies only to skills 0, 1, 3 and 5.
			if (GameController.GetHaveSkillUpDamage()) rndDamage += 1;					
			sfx.PlaySound("damage001");
			StartCoroutine(game.enemies[enemyIndex].TakeDamage(rndDamage));
			Debug.Log("[Player] Attack to monster's HP "+rndDamage+" Damages");	
			game.RemoveBuff(); //remove "Shield"
            CheckAndUpdateEnemy();
		}
		else if(selectedSkill.id == 6)
		{
			sfx.PlaySound("damage002");
			StartCoroutine(game.enemies[enemyIndex].TakeDamage(rndDamage));	
			player.hp += rndDamage;
			Debug.Log("[Player] Attack to monster's HP "+rndDamage+" Damages");
			Debug.Log("[Player] Healing HP "+rndDamage+" Point");
			game.RemoveBuff();
            CheckAndUpdateEnemy();
		}
		else if(selectedSkill.id == 2)
		{	
			// Skill 2 ignores the roll and deals a fixed 1, or 2 with the upgrade, to every enemy
			// with HP above zero.
			if(GameController.GetHaveSkillUpDamage()) rndDamage = 2;
			else rndDamage = 1;

			sfx.PlaySound("damage002");
			foreach(Enemy enemy in game.enemies) {
				if(enemy.hp <= 0) { continue; }
				StartCoroutine(enemy.TakeDamage(rndDamage));
			}
			
			CheckAndUpdateEnemy();			  
		}
		else if (selectedSkill.id == 4)
		{
			sfx.PlaySound("damage003");
			// Integer division halves HP rounding down: HP 7 takes 3, and HP 1 takes 0.
			StartCoroutine(game.enemies[enemyIndex].TakeDamage(game.enemies[enemyIndex].hp / 2));
            CheckAndUpdateEnemy();
		}
		//debuff skill;
		else if ((selectedSkill.id == 14)||
			(selectedSkill.id == 15)||
			(selectedSkill.id == 17))
		{
			sfx.PlaySound("reduced001");
			// For debuffs the rolled value is the amount by which the enemy's damage is reduced.
			game.enemies[enemyIndex].AddDebuff(rndDamage);
			Debug.Log("[Player] Reduces to monster's Damages "+rndDamage+" Points");
		}		
		else if (selectedSkill.id == 18)
		{
			sfx.PlaySound("reduced003");
			game.enemies[enemyIndex].SetDamageZero();
		}
		else if (selectedSkill.id == 16)
		{
			sfx.PlaySound("reduced002");
			game.enemies[enemyIndex].InactiveForOneTurn();
		}
		else if (selectedSkill.id == 20)
		{
			sfx.PlaySound("reduced003");
			Debug.Log("all enemy is inactive");
		}
		else if (selectedSkill.id == 19)
		{
			sfx.PlaySound("reduced002");
			Debug.Log("reduce damage 1");
			foreach(Enemy enemy in game.enemies) {
				// Unlike skill 2, this skill also skips enemies that are not showing the target
				// effect.
				if(enemy.hp <= 0 || !enemy.isShowTargetEffect) { continue; }
				enemy.AddDebuff(rndDamage);
			}
		}
						
		
		effect.SkillEffect(selectedSkill.id);		
		player.mp -= selectedSkill.mp;
		player.UpdateUI();
		selectedSkill.used += 1;
		ClearSkill();
	}

	public void Update() {
		
       // This runs every frame; onEnd keeps game.End() from starting again once the battle is
       // decided.
       if (GetAliveEnemy() > 0) {
            if (player.mp == 0 && !onEnemyTurn) {
                onEnemyTurn = true;
                game.RemoveBuff();//remove "Shield"
                game.DisableSkills();                
                StartCoroutine("EnemyTurn");
				// Max MP is raised before the refill, so the new maximum takes effect in this
				// refill.
				if (onSkillID12) player.maxMp += 1;
				player.mp = player.maxMp;
            }
			
			// onEnd is set before End starts, so repeated frames cannot start it again.
			if(player.hp <= 0 && !onEnd) {
				onEnd = true;
				ResultController.isWin = false;
           		StartCoroutine(game.End());			
			}
			
        }
        else if (!onEnd) {
			onEnd = true;
			ResultController.isWin = true;
            StartCoroutine(game.End());            
        }
	}

    public IEnumerator EnemyTurn()
    {
        Enemy inActiveEnemy = null; //enemy is inactive for one turn;

        // Each living enemy costs 1.6 seconds and each dead one 0.8, so three living enemies take
        // 4.8 seconds.
        for(int i=0; i<game.enemies.Length; i++) {
            if (game.enemies[i].alive) {
                if (game.enemies[i].inactive) inActiveEnemy = game.enemies[i];
                StartCoroutine(game.enemies[i].Attack());             
                yield return new WaitForSeconds(0.8f);
                sfx.PlaySound("hit");
                player.UpdateUI();
            }
            yield return new WaitForSeconds(0.8f);
        }

        // Only the last inactive enemy found in the loop is returned to active.
        if (inActiveEnemy) inActiveEnemy.ReturnToActive();
        onEnemyTurn = false;
        game.EnableSkills();
        ResultController.currentRound++;
		// The last-round notice starts when the counter reaches one less than the stage's
		// BonusRound.
		if (ResultController.currentRound == DataManager.stage.stageList[CurrentStageInfo.currentStageInfo.ID].BonusRound - 1) GameController.StartShowLastRound(); 
    }

    public int GetAliveEnemy() {
        // Counts the alive flag rather than HP, so an enemy at zero HP still counts until its
        // alive flag is cleared.
        int alive = 0;
        for (int i = 0; i < game.enemies.Length; i++)
            if (game.enemies[i].alive) alive++;
        return alive;
    }

    //Check Target of enemy;
    public void CheckAndUpdateEnemy() {
        Debug.Log("CheckAndUpdateEnemy");
        // True when any living enemy has skill type -1 or a skill that targets player HP; if none
        // does, all living enemies are killed, which lets Update take its win branch.
        bool hasMonsterDamage = false;

		foreach(Enemy enemy in game.enemies) {
			if(enemy.hp <= 0) { continue; }	// skip if dead
			if (enemy.skillType == -1 || CheckSkillDamagePlayer(enemy.skillType))
			{
				Debug.Log(enemy.entityName + " [HP]: " + enemy.hp);
				hasMonsterDamage = true;
			}
		}
		
		if(!hasMonsterDamage) //no remaining monster can damage the player
		{
			Debug.Log("!hasMonsterDamage");
			foreach(Enemy enemy in game.enemies) {
				if(enemy.hp <= 0) { continue; }	// skip if dead
				enemy.MakeToDie();
			}
		}
		
    }

    //Check enemy skill Damage Player
    public bool CheckSkillDamagePlayer(int skillID)
    {
		// && binds tighter than ||, so ids 53–54 and 60–69 count as damaging without a lookup.
		// Other ids are decided by the first matching entry's Target, and ids with no matching
		// entry return false.
		if (skillID >= 53 && skillID <= 54 || skillID >= 60 && skillID <= 69)
			return true;
		else if (skillID == -1)
			return true;
		else 
		{
			foreach(MonsterSkill monsterSkill in DataManager.monsterSkill.monsterSkillList)
			{
				if (skillID == monsterSkill.ID)
				{
					if (monsterSkill.Target == "PlayerHP") return true;
					else return false;
				}		
			}
		}
		return false;
    }



}
