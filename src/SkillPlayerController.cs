/*
 * Runs the skill upgrade screen. Start loads the profile, locks every SkillPlayer and then unlocks
 * the indexes listed in the player's Skills string. SkillSelected fills the detail panel for the
 * tapped skill and remembers it in skillSelected, upgradeCost and skillWait. SkillLearned reads
 * those fields to charge money, unlock the skill and save a sorted Skills string, or slides the
 * panels out with EndAnimat and loads another scene. StartAnimat and EndAnimat move the four
 * animat panels between the same off-screen and resting positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SkillPlayerController : MonoBehaviour 
{
	/// <summary>
	/// Position i in this list is skill index i, the same number stored in the profile's Skills
	/// string and used in DataManager.playerSkill.playerSkillList.
	/// </summary>
	public List<SkillPlayer> skillPlayerList;	
	public UILabel	labelMoney;
	
	public UILabel	labelNameSkill;
	public UILabel  labelDescription;
	public UILabel  labelSkillCost;
	
	public GameObject goUpgradeCost;
	public GameObject goSkillSelected;

	public UIButton buttonUpgradeSkill;
	public GameObject borderUpgradeSkill;
	public UISprite spriteSkill;
	
	/// <summary>
	/// StartAnimat and EndAnimat tween indexes 0 to 3, so this array needs at least four entries.
	/// </summary>
	public GameObject[] animat;
	
	public UITexture bg;
	public List<Texture> bgList;
	
	/// <summary>
	/// SkillSelected sets these and skillWait, and SkillLearned reads them, so the upgrade button
	/// only acts on the last selected skill.
	/// </summary>
	private int skillSelected;
	private int upgradeCost;
			
	private GameObject skillWait;
	
	private AudioController sfx;
	
	AlphaBlack black;
	
	// Use this for initialization
	public virtual void Start () 
	{
				
		DataManager.LoadProfile();		
		
		GameObject bgm = GameObject.Find("BGM");
		sfx = (AudioController) bgm.GetComponent(typeof(AudioController));
		
		black = (AlphaBlack) GameObject.Find("TextureBlack").GetComponent(typeof(AlphaBlack));
		black.StartFade();
	
		labelMoney.text = "" + DataManager.player.Money;	
	
		spriteSkill.gameObject.SetActive(false);
		goUpgradeCost.SetActive(false);
		goSkillSelected.SetActive(false);
		borderUpgradeSkill.SetActive(false);
		
		buttonUpgradeSkill.isEnabled = false;
			
		StartCoroutine(StartAnimat());
		
		
		//lock all skill
		for(int i=0; i < skillPlayerList.Count; i++)
		{
			// Locking everything first means only the indexes listed in the profile end up
			// unlocked.
			skillPlayerList[i].Lock();
		}
			
		// Skills holds comma-separated indexes: "0,2" unlocks entries 0 and 2. Each piece must
		// parse as an int within the list's range.
		string[] skillArr = DataManager.player.Skills.Split(","[0]);
		for(int i=0; i < skillArr.Length; i++)
		{
				
			int skillInt = int.Parse(skillArr[i]);						
			
			skillPlayerList[skillInt].UnLock();		
		}
		
		// The background changes only when bgList has an entry for the selected part; otherwise bg
		// keeps its current texture.
		if( bgList.Count > MainMenu.partSelected )
			bg.mainTexture = bgList[MainMenu.partSelected];
	}

		
	public virtual void SkillSelected(GameObject sender)
	{
		sfx.PlaySound("tapbutton");
		
		skillWait = sender;
				
		// The skill index is the part of the sender's name from character 11 onward, so each
		// button name must end in its number after an 11-character prefix.
		skillSelected = int.Parse(sender.name.Substring(11));
		
		
		
		upgradeCost = DataManager.playerSkill.playerSkillList[skillSelected].UpgradeCost;
		
		spriteSkill.gameObject.SetActive(true);
		spriteSkill.spriteName = DataManager.playerSkill.playerSkillList[skillSelected].Name;
		
			
		labelNameSkill.text = DataManager.playerSkill.playerSkillList[skillSelected].Name +"";
			
		labelDescription.text = DataManager.playerSkill.playerSkillList[skillSelected].Description;
		
		
		// A cost of -1 or an already unlocked skill shows no price. Any other skill shows its
		// price label and the upgrade border.
		if( upgradeCost == -1 || skillWait.GetComponent<SkillPlayer>().unlocked)
		{
		}
		else 
		{
			labelSkillCost.text = "$ " + upgradeCost;
			borderUpgradeSkill.SetActive(true);
		}
		
		goSkillSelected.SetActive(true);
		// The highlight uses the sender's x plus its parent's x, and the parent's y, so it lines
		// up with buttons nested inside row containers.
		goSkillSelected.transform.localPosition = new Vector2(sender.transform.localPosition.x + sender.transform.parent.localPosition.x, sender.transform.parent.localPosition.y);
		
		// For a locked skill, the price shows and the buy control appears only when the previous
		// skill is unlocked. A locked skill after another locked skill shows its price but cannot
		// be bought. Unlocked skills hide all purchase UI.
		if( !sender.GetComponent<SkillPlayer>().unlocked )
			if( skillPlayerList[skillSelected-1].GetComponent<SkillPlayer>().unlocked )
			{
				labelSkillCost.gameObject.SetActive(true);
				
				// The buy control appears only for a skill on sale (cost not -1) that the player
				// can afford.
				if( upgradeCost != -1 && upgradeCost <= DataManager.player.Money )
					goUpgradeCost.SetActive(true);
				else
					goUpgradeCost.SetActive(false);
			}
			else 
			{
				goUpgradeCost.SetActive(false);
				
				labelSkillCost.gameObject.SetActive(true);
			}
				
		
		else
		{
			goUpgradeCost.SetActive(false);
			labelSkillCost.gameObject.SetActive(false);
			borderUpgradeSkill.SetActive(false);
		}	
	}
	
	
	
	public virtual IEnumerator SkillLearned(GameObject sender)
	{		
		
		
		if( sender.name =="Image Button_UpSkill" )
			if( upgradeCost <= DataManager.player.Money )
			{	
				sfx.PlaySound("upgrade");
				
				DataManager.player.Money = DataManager.player.Money - upgradeCost;
				labelSkillCost.gameObject.SetActive(false);
					
				labelMoney.text = ""+DataManager.player.Money;
								
				borderUpgradeSkill.SetActive(false);
				goUpgradeCost.SetActive(false);
				
				skillWait.GetComponent<SkillPlayer>().UnLock();
				
				// Example: Skills "0,3,1" becomes "0,3,1,2" here, and the parse, sort and join
				// below turn it into "0,1,2,3".
				DataManager.player.Skills += "," + skillSelected;
				
				string[] skillArr = DataManager.player.Skills.Split(","[0]);
				List<int> skillList = new List<int>();				
				
				//parse and sorting skillin
				foreach(string skillString in skillArr)
					skillList.Add( int.Parse(skillString) );
				
				skillList.Sort();
				
				
				string skillStr = "";
				foreach(int skillInt in skillList)			
				{
					
					if( skillStr != "")
						skillStr += ",";
					
					skillStr += skillInt;
				}
				
				DataManager.player.Skills = skillStr;				
				
				
				// The profile is saved only after the sorted string is written back, so the stored
				// list stays in ascending order.
				DataManager.SaveProfile();						
			}
		
		
		if( sender.name =="Image Button_Map" )
		{
			sfx.PlaySound("tapbutton");
			
			EndAnimat();			
			
			black.EndFade();
			
			// The 0.4 s wait lets the 0.3 s EndAnimat tweens and the fade run before the scene is
			// replaced.
			yield return new WaitForSeconds(0.4f);
		
			Application.LoadLevel("MainMenu");				
		}
		
		if( sender.name =="Image Button_PrevScene" )
		{
			sfx.PlaySound("tapbutton");
			
			EndAnimat();			
			
			black.EndFade();
			
			yield return new WaitForSeconds(0.4f);
		
			Application.LoadLevel("Lobby");				
		}
	}			
		
		
	public virtual IEnumerator StartAnimat()
	{
		// A duration of 0 snaps the panels to their off-screen start positions, the same ones
		// EndAnimat uses, before they slide in.
		TweenPosition.Begin( animat[0], 0, new Vector3(0,570,0) );
		TweenPosition.Begin( animat[1], 0, new Vector3(0,-60,0) );
		TweenPosition.Begin( animat[2], 0, new Vector3(0,-60,0) );
		
		TweenPosition.Begin( animat[3], 0, new Vector3(342,405,0) );
		
		yield return new WaitForSeconds(0.1f);

		// Panel 0 first overshoots to y = -10 and settles at 0 later in this routine.
		TweenPosition.Begin( animat[0], 0.4f, new Vector3(0,-10,0));
						
		// Panels 1 and 2 start sliding 0.1 s apart to give a staggered entrance.
		for(int i=1; i < 3; i++ )
		{
			TweenPosition.Begin( animat[i], 0.4f, new Vector3(0,0,0));
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.3f);
		
		TweenPosition.Begin( animat[0], 0.2f, new Vector3(0,0,0));
		
		TweenPosition.Begin( animat[3], 0.4f, new Vector3(342,327,0) );
	}
	
	
	public virtual void EndAnimat()
	{
		// Sends all four panels back to StartAnimat's starting positions over 0.3 s.
		TweenPosition.Begin( animat[0], 0.3f, new Vector3(0,570,0) );
		TweenPosition.Begin( animat[1], 0.3f, new Vector3(0,-60,0) );
		TweenPosition.Begin( animat[2], 0.3f, new Vector3(0,-60,0) );
		TweenPosition.Begin( animat[3], 0.3f, new Vector3(342,405,0) );			
	}
}
