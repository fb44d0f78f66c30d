/*
 * Runs a five-page battle tutorial in which each page shows one text line and a staged animation
 * of UI objects. TutorButton dispatches on the tapped button's name to change page, return to the
 * title scene, or skip to gameplay. A page change runs CheckButtonStatus to clamp the page, then
 * CheckCurrentPage to play that page's animation while the buttons are locked.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class TutorialController : MonoBehaviour {
	public UnityEngine.GameObject paneltutor;
	public UnityEngine.GameObject paneltutorMain;
	public UnityEngine.GameObject panelButton;
	public UnityEngine.GameObject arrow;
	public UnityEngine.GameObject coverDisableSkill;
	public UnityEngine.GameObject coverChooseSkill;
	public UnityEngine.GameObject hand;
	public UnityEngine.GameObject HPEnemy;
	public UnityEngine.GameObject HPPlayer;
	public UnityEngine.GameObject MPPlayer;
	public UnityEngine.GameObject target;
	public UnityEngine.GameObject monDie;
	public UnityEngine.GameObject mon;
	public UIButton backButton;
	public UIButton nextButton;
	public UIButton closeButton;
	public UIButton skipButton;
	public UILabel tutorLabel;
	public UnityEngine.GameObject[] animat;
	
	/// <summary>
	/// The cases handled in TutorialText and CheckCurrentPage cover exactly pages 1 through 5.
	/// </summary>
	private int firstPage = 1;
	private int lastPage = 5;
	private int currentPage;
	private AlphaBlack black;
	private Animator monDieAnimator;
	private Animator monAnimator;
	private Animator handAnimator;
	
	// Use this for initialization
	public virtual void Start () {
		monDieAnimator = (Animator)monDie.GetComponent(typeof(Animator));
		monAnimator = (Animator)mon.GetComponent(typeof(Animator));
		handAnimator = (Animator)hand.GetComponent(typeof(Animator));
		// This expects a scene object named TextureBlack that has an AlphaBlack component.
		black = (AlphaBlack)GameObject.Find("TextureBlack").GetComponent(typeof(AlphaBlack));
		black.StartFade();
		StartCoroutine(StartAnimat());
		tutorLabel.text = TutorialText(firstPage);
		monAnimator.enabled = false;
		monDieAnimator.enabled = false;
		currentPage = firstPage;
		paneltutor.SetActive(false);
		HPEnemy.SetActive(false);
		CheckButtonStatus();
		// IsNewProfile 0 marks a first visit. That visit gets Skip instead of Close, and the flag
		// is then set to 1 and saved, so later visits show Close.
		if (DataManager.player.IsNewProfile == 0) {
			skipButton.gameObject.SetActive(true);			
			closeButton.gameObject.SetActive(false);
			DataManager.player.IsNewProfile = 1;
			DataManager.SaveProfile();
		} else {
			skipButton.gameObject.SetActive(false);
			closeButton.gameObject.SetActive(true);
		}
	}
	
	public virtual string TutorialText(int id) {
		switch (id) {
			case 1:
			return "In a battle, Alice has to fight with monsters";
			
			case 2:
			return "Choose a skill from the book on the left";
			
			case 3:
			return "Tap the skill and then tap the monster you want to attack";
			
            case 4:
            return "Every skill needs MPs to perform but Alice's MPs are limited. The turn ends when all MPs are used up";
			
			case 5:
			return "Let's help Alice to defeat all monsters before her HPs are exhausted";
		}
		// Pages outside 1 to 5 have no text.
		return null;
	}
	
	/// <summary>
	/// Matching is by exact GameObject name, so renaming a button in the scene disconnects it from
	/// this method.
	/// </summary>
	public virtual IEnumerator TutorButton(GameObject sender) {
		if (sender.name == "Image Button_Back") {
			TapButtonAudio();
			currentPage--;
			CheckButtonStatus();
			StartCoroutine(CheckCurrentPage());
		}
		
		if (sender.name == "Image Button_Next") {
			TapButtonAudio();
			currentPage++;
			CheckButtonStatus();
			StartCoroutine(CheckCurrentPage());
		}
		
		if (sender.name == "Image Button_BackToMenu") {
			TapButtonAudio();
			EndAnimat();
			TweenAlpha.Begin(paneltutor,0.2f,0);
			TweenAlpha.Begin(paneltutorMain,0.2f,0);
			TweenAlpha.Begin(panelButton,0.2f,0);
			black.EndFade();
			// This wait gives the 0.2 s alpha tweens time to finish before the title scene loads.
			yield return new WaitForSeconds(0.4f);
			Application.LoadLevel("Title");
		}
		if (sender.name == "Image Button_Skip") {
			TapButtonAudio();
			Application.LoadLevel("GamePlay");
		}
	}
	
	/// <summary>
	/// Clamps currentPage into the range 1 to 5. At page 1 Back is disabled, at page 5 Next is
	/// disabled, and otherwise both buttons are enabled. CheckCurrentPage, which starts right
	/// after, then overrides these states.
	/// </summary>
	public virtual void CheckButtonStatus() {
		if (currentPage <= firstPage) {
			currentPage = firstPage;
			backButton.isEnabled = false;
		}
		else if (currentPage >= lastPage) {
			currentPage = lastPage;
			nextButton.isEnabled = false;
		}
		else { 
			backButton.isEnabled = true;
			nextButton.isEnabled = true; 
		}
	}
	
	public virtual IEnumerator CheckCurrentPage() {
		// Both buttons stay locked while the page animation runs. Each page then re-enables them
		// at its end: page 1 enables only Next and page 5 only Back.
		backButton.isEnabled = false;
		nextButton.isEnabled = false;
		tutorLabel.text = TutorialText(currentPage);
		if (currentPage == 1) {
			paneltutor.SetActive(false);
			HPEnemy.SetActive(false);
			monDieAnimator.enabled = false;
			monAnimator.enabled = false;
			nextButton.isEnabled = true;
		}
		else if (currentPage == 2) {
			paneltutor.SetActive(true);
			monDie.SetActive(true);
			hand.SetActive(true);
			arrow.SetActive(true);
			coverDisableSkill.SetActive(false);
			coverChooseSkill.SetActive(false);
			HPEnemy.SetActive(false);
			HPPlayer.SetActive(false);
			MPPlayer.SetActive(false);
			target.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			monDieAnimator.enabled = false;
			// The toTap and toScroll flags select the hand animation: scrolling on page 2 and
			// tapping on page 3.
			handAnimator.SetBool("toTap",false);
			handAnimator.SetBool("toScroll",true);
			yield return new WaitForSeconds(0.8f);
			EnableAllButton();
		}
		else if (currentPage == 3) {
			arrow.SetActive(false);
			monDie.SetActive(true);
			hand.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			// Page 3 takes about 4.3 s before its buttons return: 0.1 + 2 + 2 + 0.2.
			monDieAnimator.enabled = true;
			monAnimator.enabled = false;
			handAnimator.SetBool("toTap",true);
			handAnimator.SetBool("toScroll",false);
			coverChooseSkill.SetActive(true);
			target.SetActive(true);
			yield return new WaitForSeconds(2);
			HPEnemy.SetActive(true);
			coverChooseSkill.SetActive(false);
			target.SetActive(false);
			hand.SetActive(false);
			yield return new WaitForSeconds(2);
			HPEnemy.SetActive(false);
			monDie.SetActive(false);
			yield return new WaitForSeconds(0.2f);
			EnableAllButton();
		}
		else if (currentPage == 4) {
			coverDisableSkill.SetActive(true);
			HPPlayer.SetActive(false);
			mon.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			MPPlayer.SetActive(true);
			yield return new WaitForSeconds(1);
			// The monster animates for 2 s. Page 4 lasts 4.7 s in total: 0.5 + 1 + 2 + 1 + 0.2.
			monAnimator.enabled = true;
			yield return new WaitForSeconds(2);
			monAnimator.enabled = false;
			yield return new WaitForSeconds(1);
			coverDisableSkill.SetActive(false);
			MPPlayer.SetActive(false);
			yield return new WaitForSeconds(0.2f);
			EnableAllButton();
		}
		else if (currentPage == 5) {
			HPPlayer.SetActive(true);
			mon.SetActive(false);
			monAnimator.enabled = false;
			yield return new WaitForSeconds(1.2f);
			backButton.isEnabled = true;
		}
	}
	
	public virtual void EnableAllButton() {
		backButton.isEnabled = true;
		nextButton.isEnabled = true;
	}
	
	/// <summary>
	/// Looks up the BGM object and its AudioController on every tap.
	/// </summary>
	public virtual void TapButtonAudio() {
		GameObject g = GameObject.Find("BGM");
		AudioController a = (AudioController)g.GetComponent(typeof(AudioController));
		a.PlaySound("tapbutton");
	}
	
	/// <summary>
	/// Snaps the first four animat objects to their start positions with zero-duration tweens.
	/// After 0.1 s it tweens them to their resting positions over 0.4 s. The animat array needs at
	/// least four entries.
	/// </summary>
	public virtual IEnumerator StartAnimat() {
		TweenPosition.Begin(animat[0],0,new Vector3(-120,0,0));
		TweenPosition.Begin(animat[1],0,new Vector3(0,620,0));
		TweenPosition.Begin(animat[2],0,new Vector3(-470,0,0));
		TweenPosition.Begin(animat[3],0,new Vector3(470,0,0));
		yield return new WaitForSeconds(0.1f);
		TweenPosition.Begin(animat[0],0.4f,new Vector3(0,0,0));
		TweenPosition.Begin(animat[1],0.4f,new Vector3(0,0,0));
		TweenPosition.Begin(animat[2],0.4f,new Vector3(-310,0,0));
		TweenPosition.Begin(animat[3],0.4f,new Vector3(310,0,0));
	}
	
	/// <summary>
	/// Returns the same four objects to StartAnimat's start positions over 0.3 s.
	/// </summary>
	public virtual void EndAnimat() {
		TweenPosition.Begin(animat[0],0.3f,new Vector3(-120,0,0));
		TweenPosition.Begin(animat[1],0.3f,new Vector3(0,620,0));
		TweenPosition.Begin(animat[2],0.3f,new Vector3(-470,0,0));
		TweenPosition.Begin(animat[3],0.3f,new Vector3(470,0,0));
	}
}
