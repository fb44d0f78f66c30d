/*
 * Runs the stage result screen: it reads the static isWin and currentRound and the stage data,
 * works out the reward and bonus, credits the money, and plays the win or lose box animation. On a
 * win it also marks the stage's progress and saves. Start caches the stage ID, part, reward and
 * bonus round before ShowResult uses them. ShowResult sets aninum and isNeedShowStory, which
 * EndAnimat and ResultHandler read later. Buttons go through the ResultHandler coroutine, which
 * fades out and loads the replay, menu, next stage or a story scene. A successful share adds
 * socialBonus to the money.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ResultController : MonoBehaviour
{
	public GameObject panelBlock;
	public GameObject panelBoxWin;
	public GameObject panelBoxLose;
	/// <summary>
	/// Added to Money and totalReward on each successful share; the share button is then hidden.
	/// </summary>
	public int socialBonus=50;
	
	public UILabel labelReward;
	public UILabel labelBonus;
	public UILabel labelShareBonus;
	
	public UILabel labelStatusSocial;

	public GameObject buttonMenu;
	public GameObject buttonReplay;
	public GameObject buttonShareBonus;
	public UIButton buttonNext;
	
	public GameObject spriteConnecting;
	public UISprite spriteStatusSocial;
	
	public UITexture bg;
	public List<Texture> bgList;
	
	public GameObject[] animat;
	/// <summary>
	/// ShowResult sets this true after a win and false after a loss; EndAnimat uses it to decide
	/// whether to fade animat[6], which only the win animation moves.
	/// </summary>
	public bool aninum=true;
	
	/// <summary>
	/// Reset to 0 when the player leaves through this screen and compared with the stage's
	/// BonusRound to decide whether a bonus is paid.
	/// </summary>
	[System.NonSerialized]
	public static int currentRound;
	
	[System.NonSerialized]
	public static bool isWin;
	private int currentPart;
	private int currentStage;
	private GameObject panelWin;
	private int bonusRound;
	private int reward;
	private int bonus;
	private int totalReward;
	private AlphaBlack black;
	private GameObject bgm;
	private AudioController sfx;
	
	public bool isUsePercent = true;
	/// <summary>
	/// When isUsePercent is on and the stage already has progress, reward and bonus are cut to this
	/// percentage using integer division: reward 125 at 10 becomes 12.
	/// </summary>
	public int percent = 10;
	
	[HideInInspector]
	public bool isNeedShowStory=false;

	// Use this for initialization
	public virtual void Start ()
	{		
		bgm=GameObject.Find ("BGM");
		sfx=bgm.GetComponent(typeof(AudioController)) as AudioController;
		
		bgm.audio.Stop();
		black=GameObject.Find("SpriteBlack").GetComponent(typeof(AlphaBlack)) as AlphaBlack;
		black.StartFade();
		
		// The ID indexes stageList for reward and bonus data, and the part picks the background
		// and the story scene.
		currentStage=CurrentStageInfo.currentStageInfo.ID;
		currentPart=CurrentStageInfo.currentStageInfo.Part;
		reward=DataManager.stage.stageList[currentStage].Reward;
		bonusRound=DataManager.stage.stageList[currentStage].BonusRound;
		panelWin=GameObject.Find("PanelWin");
		
		this.spriteConnecting.SetActive(false);
		this.spriteStatusSocial.gameObject.SetActive(false);
		this.labelStatusSocial.gameObject.SetActive(false);
		
		AdManager.ShowAd();
		ShowResult();
		
		if(bgList.Count>CurrentStageInfo.currentStageInfo.Part) bg.mainTexture=bgList[CurrentStageInfo.currentStageInfo.Part];
	}

	public virtual void ShowResult ()
	{
		UILabel labelCurrentStage=GameObject.Find("LabelCurrentStage").GetComponent(typeof(UILabel)) as UILabel;
		labelCurrentStage.text=(currentPart+1)+" - "+(CurrentStageInfo.currentStage+1);

		StageProgress stageProgress = DataManager.player.GetStageProgressByID (CurrentStageInfo.currentStageInfo);
		if(isWin) {
			AudioController.instance.PlaySound("win");
			
			panelBoxWin.SetActive(true);
			
			// The bonus is paid while currentRound+1 is at most bonusRound; with bonusRound 2,
			// rounds 0 and 1 get it and round 2 does not.
			if(currentRound+1 <= bonusRound){
				bonus=DataManager.stage.stageList[currentStage].Bonus;
			} else {
				bonus=0;
			}
			
			// Progress is read before SaveProfile raises it at the end of ShowResult, so a first
			// clear gets the full reward and later clears get the percentage.
			if(this.isUsePercent && stageProgress.Progress > 0) {
				this.reward = this.reward * this.percent / 100;
				if(bonus>0)
				bonus = bonus * this.percent / 100;
				else bonus=0;
			}
			
			labelBonus.text=string.Empty+bonus;
			labelReward.text=string.Empty+reward;
			
			totalReward=reward+bonus;
			DataManager.player.Money = DataManager.player.Money + totalReward;
			
			// Next is disabled on the last stage: with 10 stages and ID 9, 9 < 10 holds, so the
			// button turns off.
			if(DataManager.stage.stageList.Count-1 < CurrentStageInfo.currentStageInfo.ID+1) buttonNext.isEnabled = false;
			else buttonNext.isEnabled = true;
			
			StartCoroutine_Auto(StartAnimatWin());
			aninum=true;
			// Decides whether leaving by Menu or Next goes through a story scene instead of the
			// usual scene.
			isNeedShowStory=CurrentStageInfo.CheckLastStageInThisPart();
			
		} else {
			AudioController.instance.PlaySound("lose");
			
			panelBoxLose.SetActive(true);
			panelWin.SetActive(false);
			
			// The lose layout places Replay at x -75 and Menu at x 75, and each new position is
			// copied into the button's UIButtonOffset.mPos so that it matches the moved button.
			Vector3 replayPosition = this.buttonReplay.transform.localPosition;
			replayPosition.x= -75;
			this.buttonReplay.transform.localPosition = replayPosition;
			
			(this.buttonReplay.GetComponent(typeof(UIButtonOffset)) as UIButtonOffset).mPos = this.buttonReplay.transform.localPosition;
			
			Vector3 menuPosition = this.buttonMenu.transform.localPosition;
			menuPosition.x=75;
			this.buttonMenu.transform.localPosition = menuPosition;
			
			(this.buttonMenu.GetComponent(typeof(UIButtonOffset)) as UIButtonOffset).mPos = this.buttonMenu.transform.localPosition;
			
			StartCoroutine_Auto(StartAnimatLose());
			aninum=false;
		}
		
		SaveProfile();
	}

	
	/// <summary>
	/// Must be started as a coroutine. It waits one second of scaled time and fades out; then each
	/// branch fades the boxes, waits 0.3 seconds and loads its scene.
	/// </summary>
	public virtual IEnumerator ResultHandler (GameObject sender)
	{
		sfx.PlaySound("tapbutton");
		currentRound=0;

		yield return new WaitForSeconds(1f); 
		
		black.EndFade();
		
		if(sender.name=="Image Button_Replay"){
			EndAnimat();
			yield return new WaitForSeconds(0.3f);
			Application.LoadLevel("GamePlay");
		}
		if(sender.name=="Image Button_Menu"){
			EndAnimat();
			yield return new WaitForSeconds(0.3f);
			if(isNeedShowStory){
				// When leaving to the menu after the last stage of a part, the next part is
				// preselected and the story for the finished part plays; finishing part 0 sets
				// partSelected to 1 and loads Story_2BeforePartTwo.
				MainMenu.partSelected=CurrentStageInfo.currentStageInfo.Part+1;
				LoadStoryForPart(CurrentStageInfo.currentStageInfo.Part);
			} else {
				MainMenu.partSelected=CurrentStageInfo.currentStageInfo.Part;
				Application.LoadLevel("MainMenu");
			}
		}
		if(sender.name=="Image Button_Next"){
			EndAnimat();
			// Part is read after GoToNextStage, which is why the story loaded is for Part-1 while
			// Part itself is preselected.
			CurrentStageInfo.GoToNextStage();
			yield return new WaitForSeconds(0.3f);
			if(isNeedShowStory){
				MainMenu.partSelected=CurrentStageInfo.currentStageInfo.Part;
				LoadStoryForPart(CurrentStageInfo.currentStageInfo.Part-1);
			} else Application.LoadLevel("GamePlay");
		}
		
		AdManager.HideAd();

	}

	public virtual void SaveProfile ()
	{
		// Only wins change progress, and Progress moves from 0 to 1 only on the first win; later
		// wins leave it unchanged.
		if(!isWin) return;
		Debug.Log("SaveProfile");
		
		StageProgress stageProgress = DataManager.player.GetStageProgressByID(CurrentStageInfo.currentStageInfo);
		
		if(stageProgress.Progress == 0)
		{
			stageProgress.Progress = stageProgress.Progress + 1;
		}
		
		DataManager.SaveProfile();
	}

	public virtual void ShareSocial (GameObject sender)
	{
		if(sender.name=="Image Button_Share"){
			Debug.Log("ShareSocial");
			this.spriteConnecting.SetActive(true);
			this.labelStatusSocial.gameObject.SetActive(true);
			this.labelStatusSocial.text="Connecting...";
			this.panelBlock.SetActive(true);
			// panelBlock stays up and the status reads "Connecting..." until ShareManager calls
			// ShareComplete.
			ShareManager.PostRecommend(new ActionCallable(ShareComplete));
		}
	}
	
	public virtual void ShareComplete (bool succeed)
	{
		Debug.Log("ShareComplete");
		this.labelStatusSocial.gameObject.SetActive(true);
		this.spriteConnecting.gameObject.SetActive(false);
		this.panelBlock.SetActive(false);
		if (succeed) {
			Debug.Log("succeeded!!");
			labelStatusSocial.text="Connection Succeeded";
			this.buttonShareBonus.SetActive(false);
			this.spriteStatusSocial.gameObject.SetActive(true);
			spriteStatusSocial.spriteName="success";
			labelShareBonus.text=string.Empty+this.socialBonus;
			this.totalReward=this.totalReward+this.socialBonus;
			DataManager.player.Money = DataManager.player.Money + this.socialBonus;
			DataManager.SaveProfile();
		} else {
			labelStatusSocial.text="Connection Failed";
			Debug.Log("Fail!!");
		}
	}
	
	/// <summary>
	/// Parts 0 to 2 map to story scenes; any other value loads nothing.
	/// </summary>
	public virtual void LoadStoryForPart (int part)
	{
		switch(part){
		case 0:
			
			Application.LoadLevel("Story_2BeforePartTwo");
			break;
		case 1:
			Application.LoadLevel("Story_3BeforePartThree");
			break;
		case 2:
			Application.LoadLevel("Story_4EndStoryTitle");
			break;
		}
	}
	
	/// <summary>
	/// Snaps animat 4 to 6 to their start positions with zero-length tweens, waits 0.1 seconds,
	/// then slides them up over 0.3, 0.4 and 0.5 seconds so they arrive staggered.
	/// </summary>
	public virtual IEnumerator StartAnimatWin ()
	{
		TweenPosition.Begin(animat[4],0f,new Vector3(0,-244,0));
		TweenPosition.Begin(animat[5],0f,new Vector3(-160,-244,0));
		TweenPosition.Begin(animat[6],0f,new Vector3(160,-402,0));

		yield return new WaitForSeconds(0.1f);

		TweenPosition.Begin(animat[5],0.3f,new Vector3(-160,-70.00011f,0));
		TweenPosition.Begin(animat[6],0.4f,new Vector3(160,-224.32f,0));
		TweenPosition.Begin(animat[4],0.5f,new Vector3(0,-70.00011f,0));
	}
	
	public virtual IEnumerator StartAnimatLose ()
	{
		TweenPosition.Begin(animat[4],0f,new Vector3(75,-244,0));
		TweenPosition.Begin(animat[5],0f,new Vector3(-75,-244,0));

		yield return new WaitForSeconds(0.1f);

		TweenPosition.Begin(animat[5],0.3f,new Vector3(-75,-70.00011f,0));
		TweenPosition.Begin(animat[4],0.4f,new Vector3(75,-70.00011f,0));
	}
	
	/// <summary>
	/// Fades indexes 4, 5, 7 and 8 in both cases, adds index 6 only after a win, and needs at least
	/// 9 entries in animat.
	/// </summary>
	public virtual void EndAnimat ()
	{
		if(aninum){
			TweenAlpha.Begin(animat[4],0.3f,0);
			TweenAlpha.Begin(animat[5],0.3f,0);
			TweenAlpha.Begin(animat[6],0.3f,0);
			TweenAlpha.Begin(animat[7],0.3f,0);
			TweenAlpha.Begin(animat[8],0.3f,0);
			black.EndFade();
		} else {
			TweenAlpha.Begin(animat[4],0.3f,0);
			TweenAlpha.Begin(animat[5],0.3f,0);
			TweenAlpha.Begin(animat[7],0.3f,0);
			TweenAlpha.Begin(animat[8],0.3f,0);
			black.EndFade();
		}
	}
}
