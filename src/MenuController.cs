/*
 * Runs the in-game pause menu: it starts the music for the current part, sets the background by
 * part, and routes each button press by the sender's name. Pause shows the pause panel and an ad,
 * then starts a named coroutine that freezes time after half a second. Resume and No stop that
 * coroutine and set the time scale back to 1. Restart and Menu open one shared confirm panel and
 * record in isRestart which prompt was shown, so Yes knows whether to reload this level or load
 * MainMenu. Start caches the sound, fade and label references that PressButton later uses, so it
 * must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MenuController : MonoBehaviour
{
	public GameObject panelPause;
	public GameObject panelConfirm;
	private TweenScale panelConfirmTween;
	
	public UITexture bg;
	public List<Texture> bgList;

	/// <summary>
	/// Set by the Restart and Menu branches and read only by the Yes branch.
	/// </summary>
	private bool isRestart;

	private UILabel topicLabel;
	private UILabel textConfirmLabel;
	private UILabel stageLabel;
	private AudioController sfx;

	private AlphaBlack black;
	private GameObject spriteBlack;
	
	// Use this for initialization
	public virtual void Start ()
	{
		GameObject bgm = GameObject.Find("BGM");
		sfx = bgm.GetComponent(typeof(AudioController)) as AudioController;
		// Part is zero-based and the music index is one-based, so Part 0 plays track 1.
		sfx.PlayMusic(CurrentStageInfo.currentStageInfo.Part+1);
		
		black = GameObject.Find("SpriteBlack").GetComponent(typeof(AlphaBlack)) as AlphaBlack;
		topicLabel = GameObject.Find("LabelTopic").GetComponent(typeof(UILabel)) as UILabel;
		textConfirmLabel = GameObject.Find("LabelTextConfirm").GetComponent(typeof(UILabel)) as UILabel;

		panelPause.SetActive(false);
		// The tween is cached before the panel is deactivated, and its duration is reused by the
		// Restart and Menu pop-in tweens.
		panelConfirmTween = panelConfirm.GetComponent(typeof(TweenScale)) as TweenScale;
		panelConfirm.SetActive(false);

		// The background changes only when the list has an entry for this part; with 3 textures,
		// Part 3 keeps the scene's default texture.
		if(bgList.Count>CurrentStageInfo.currentStageInfo.Part)	bg.mainTexture=bgList[CurrentStageInfo.currentStageInfo.Part];
	}

	public virtual void PressButton (GameObject sender)
	{	
		if(sender.name=="PauseButton"){
			sfx.PlaySound("tapbutton");
			panelPause.SetActive(true);
			AdManager.ShowAd();
			
			stageLabel=GameObject.Find("LabelStage").GetComponent(typeof(UILabel)) as UILabel;
			// Both numbers are shown one-based, so Part 1 and stage 4 display as "2 - 5".
			stageLabel.text=(CurrentStageInfo.currentStageInfo.Part+1)+" - "+(CurrentStageInfo.currentStage+1);
			
			// Freezing is delayed so the pause panel can animate in first; started by name so that
			// resume and no can stop it.
			StartCoroutine("DelayBeforeAnimation");
		}

		if(sender.name=="Image Button_Resume"){
			// Stopping first keeps a pending freeze from firing after resume; resetting the time
			// scale undoes a freeze that has already happened.
			StopCoroutine("DelayBeforeAnimation");
			Time.timeScale=1;
			sfx.PlaySound("tapbutton");
			panelPause.SetActive(false);
			black.CloseFade();
			AdManager.HideAd();
		}

		if(sender.name=="Image Button_Restart"){
			sfx.PlaySound("tapbutton");
			// The panel starts at a tenth of its size and tweens to full size, so it pops in.
			panelConfirm.transform.localScale=new Vector3(0.1f,0.1f,0.1f);
			panelConfirm.SetActive(true);
			TweenScale.Begin(panelConfirm,panelConfirmTween.duration,Vector3.one);
			panelPause.SetActive(false);
			black.StayFade();
			topicLabel.text="RESTART ?";
			textConfirmLabel.text="Are you sure to Restart Game ?";
			isRestart=true;
		}

		if(sender.name=="Image Button_Menu"){
			sfx.PlaySound("tapbutton");
			panelConfirm.transform.localScale=new Vector3(0.1f,0.1f,0.1f);
			panelConfirm.SetActive(true);
			TweenScale.Begin(panelConfirm,panelConfirmTween.duration,Vector3.one);
			panelPause.SetActive(false);
			black.StayFade();
			topicLabel.text="QUIT ?";
			textConfirmLabel.text="Are you sure to Quit Game ?";
			isRestart=false;
		}
		
		if(sender.name=="Image Button_yes"){
			// Time scale is global and carries across scene loads, so it is reset before loading
			// or the next scene would start frozen.
			Time.timeScale=1;
			sfx.PlaySound("tapbutton");
			ResultController.currentRound=0;
			black.EndFade();
			AdManager.HideAd();
			if(isRestart) Application.LoadLevel(Application.loadedLevel);
			else Application.LoadLevel("MainMenu");
		}
		
		if(sender.name=="Image Button_no"){
			sfx.PlaySound("tapbutton");
			AdManager.HideAd();
			panelConfirm.SetActive(false);
			panelPause.SetActive(false);
			black.CloseFade();
			StopCoroutine("DelayBeforeAnimation");
			Time.timeScale=1;
		}

	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so the half-second delay passes while the time scale is
	/// still 1, and the freeze happens after it.
	/// </summary>
	public virtual IEnumerator DelayBeforeAnimation ()
	{
		yield return new WaitForSeconds(0.5f); 
		Time.timeScale=0;
	}
}
