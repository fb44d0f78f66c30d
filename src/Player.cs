/*
 * Holds the player's HP and MP for a battle and mirrors them in UI labels. Start seeds both from
 * DataManager.player, adds points for certain skill IDs, and records the results as maxHp and
 * maxMp. TakeDamage and ReduceMana subtract, play a sound, effect and floating "-n" label, clamp
 * at zero and refresh the labels. UsePotion spends a saved potion and restores points. Start must
 * run before the other methods because it caches the audio controller, GameController and
 * animators they use.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Player : MonoBehaviour {

	public UILabel    hpLabel;
	public UILabel    mpLabel;
	public UILabel    animHPLabel;
	public UILabel    animMPLabel;
	public GameObject button;
	
	public int hp;
	public int mp;
	
	public int maxHp;
	public int maxMp;

	public UILabel    HpPotionLabel;
	public UILabel    MpPotionLabel;

	public UIButton   HpPotionButton;
	public UIButton   MpPotionButton;

	public GameObject targetEffect;
	public GameObject hitHPEffect;
	public GameObject hitMPEffect;

	public Transform hpTG;
	public Transform mpTG;

	private AudioController sfx;
	private GameController game;

	private Animator hpPotionAnimator;
	private Animator mpPotionAnimator;

	public virtual void  Start (){
		
		//BGM
		var go = GameObject.Find("BGM");
		sfx=(AudioController) go.GetComponent(typeof(AudioController));

		game = (GameController) GetComponent(typeof(GameController));

		//Potion
		hpPotionAnimator = (Animator) hpLabel.gameObject.GetComponent(typeof(Animator));
		mpPotionAnimator = (Animator) mpLabel.gameObject.GetComponent(typeof(Animator));

		hp = DataManager.player.HP;
		mp = DataManager.player.MP;

		// Skills is a comma-separated list of integer IDs. Each ID 6 adds one HP and each ID 20
		// adds one MP, so "6,20,6" with HP 10 gives hp 12. An empty or non-numeric entry makes
		// int.Parse throw.
		string[] skillIDs = DataManager.player.Skills.Split(","[0]);
		foreach(string skill in skillIDs){
			if(int.Parse(skill) == 6){
				hp++;
			}else if(int.Parse(skill) == 20){
				mp++;
			}
		}

		maxHp = hp;
		maxMp = mp;

		animHPLabel.gameObject.SetActive(false);
		animMPLabel.gameObject.SetActive(false);

		UpdateUI();
		UpdatePotion();

	}
	
	public virtual void  UpdateUI (){
	
		hpLabel.text = hp+"";
		mpLabel.text = mp+"";
		
	}
	
	public virtual void  UpdatePotion (){
		
		// A button is disabled once its potion count is zero, and this method never enables it
		// again.
		if (DataManager.player.HpPotionAmount == 0){
			HpPotionButton.isEnabled = false;
		}
		if (DataManager.player.MpPotionAmount == 0){
			MpPotionButton.isEnabled = false;
		}
		
		HpPotionLabel.text = DataManager.player.HpPotionAmount+"";
		MpPotionLabel.text = DataManager.player.MpPotionAmount+"";
		
	}
	
	public virtual void  TakeDamage ( int point  ){
		
		hp -= point;
		
		AudioController.instance.PlaySound("hitHP");
		
		// The floating label shows the full point value even when hp is clamped: hp 2 hit for 5
		// shows "-5" and ends at 0.
		StartCoroutine(PlayAnimPoint (point));
		Instantiate(hitHPEffect, hpTG.position+new Vector3(0, 0.4f, 0), Quaternion.identity);
		
		if (hp < 0){
			hp = 0;	
		}

		Debug.Log("[Monster] Attack player's HP "+point +" Damage");
		
		UpdateUI();
		
	}
	
	public virtual void  ReduceMana ( int point  ){
		
		mp -= point;
		
		AudioController.instance.PlaySound("hitMP");
		
		StartCoroutine(PlayAnimMana (point));
		Instantiate(hitMPEffect, mpTG.position+new Vector3(0, 0.4f, 0), Quaternion.identity);
		
		if (mp < 0){
			mp = 0;
		}
		
		Debug.Log("[Monster] Attack player's MP "+point +" Damage");
		
		UpdateUI();
		
	}
	
	public virtual void  Disable (){
		
		// Turning off the collider makes the button ignore clicks until Enable runs.
		button.collider.enabled = false;
		
	}
	
	public virtual void  Enable (){
		
		button.collider.enabled = true;
		
	}
	
	//Coroutine
	public virtual IEnumerator  PlayAnimPoint ( int point  ){
		
		animHPLabel.gameObject.SetActive(true);
		animHPLabel.text = "-"+point;
		
		hpPotionAnimator.SetTrigger("ScaleLabel");
		
		// Each hit starts its own coroutine, so with overlapping hits the first to finish hides
		// the label for all of them.
		yield return new WaitForSeconds (1.3f);
			
		animHPLabel.gameObject.SetActive(false);
		
	}
	
	//Coroutine
	public virtual IEnumerator  PlayAnimMana ( int point  ){
		
		animMPLabel.gameObject.SetActive(true);
		animMPLabel.text = "-"+point;
		
		mpPotionAnimator.SetTrigger("ScaleLabel");
		
		yield return new WaitForSeconds (1.3f);
		
		animMPLabel.gameObject.SetActive(false);
		
	}
	
	public virtual void  SetTargetEffect ( bool enable  ){
		
		if (enable){
			var pos = targetEffect.transform.localPosition;
			pos.y = 0;
			targetEffect.transform.localPosition = pos;	
		}else{
			var pos = targetEffect.transform.localPosition;
			// The effect is hidden by moving it far below rather than deactivating it, and setting
			// y back to 0 shows it again.
			pos.y = -10000;
			targetEffect.transform.localPosition = pos;
		}
		
	}
	
	public virtual void  UsePotion ( GameObject sender  ){

		// The sender's GameObject name picks the potion. HP adds 5 hp and MP adds 3 mp, and the
		// reduced count is saved to the profile at once.
		if (sender.name == "UseHpButton"){
			hpPotionAnimator.SetTrigger("ScaleLabel");
			sfx.PlaySound("potion");
			DataManager.player.HpPotionAmount--;
			DataManager.SaveProfile();
			
			hp += 5;
		}
			
		if (sender.name == "UseMpButton"){
			mpPotionAnimator.SetTrigger("ScaleLabel");
			sfx.PlaySound("potion");
			DataManager.player.MpPotionAmount--;
			DataManager.SaveProfile();
			
			mp += 3;

			// After MP rises, GameController is asked to enable skills again.
			game.EnableSkills();
		}
		
		UpdateUI();	
		UpdatePotion();
		
	}
}
