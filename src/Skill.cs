/*
 * Drives one skill button. Start fills its open and closed labels and sprite from inspector
 * fields, saves the base damage range, and points the close panel's button message at Controller.
 * Click hands this skill to ActionController and opens the close panel unless the button is
 * disabled. AddBuff, DealMaxDamage and RemoveBuff change the damage range for certain ids, and
 * UpdateDesc rewrites the damage text.
 */
using UnityEngine;

[System.Serializable]
public class Skill : MonoBehaviour {
	
	public UILabel  nameLabel;
	public UILabel  mpLabel;
	public UILabel  abilityLabel;
	public UILabel abilityDisLabel;
	public UISprite skillSprite;
	
	public UILabel  nameCloseLabel;
	public UILabel  mpCloseLabel;
	public UILabel  abilityCloseLabel;
	public GameObject closePanel;
	
	public GameObject blackSprite;
	
	public int id;
	public string  entityName;
	public int  minDamage;
	public int  maxDamage;
	public int  mp;
	public string  ability;
	
	public int limit;
	public int used;
	
	private int actualMinDamage;
	private int actualMaxDamage;
	
	private bool buttonEnabled = true;
	
	public virtual void  Start (){
		
		nameLabel.text = entityName+"";
		
		skillSprite.spriteName = entityName;
		
		mpLabel.text = mp+"";
		
		abilityLabel.text = ability+"";
		
		nameCloseLabel.text = entityName+"";
		
		mpCloseLabel.text = mp+"";
		
		abilityCloseLabel.text = ability+"";
		
		// These saved base values let RemoveBuff undo both AddBuff and DealMaxDamage.
		actualMinDamage = minDamage;
		actualMaxDamage = maxDamage;
		
		collider.enabled = true;
		
		closePanel.active = false;
		UIButtonMessage closePanelButtonMessage = (UIButtonMessage) closePanel.GetComponent(typeof(UIButtonMessage));
		closePanelButtonMessage.target = GameObject.Find("Controller");
		 
		UpdateDesc();
	}
	
	public virtual void  Click ( GameObject sender  ){
		
		//BGM.
		var go = GameObject.Find("BGM");
		AudioController sfx=(AudioController) go.GetComponent(typeof(AudioController));
		
		// The audio lookup above runs even for a disabled button, and only the selection and panel
		// are skipped.
		if (!buttonEnabled) return;
			
		((ActionController)(GameObject.Find("Controller").GetComponent(typeof(ActionController)))).SetSkill(this);
		sfx.PlaySound("button-magic");
		
		closePanel.active = true;
		
	}
	
	public virtual void  UpdateDesc (){
		
		// Only ids 0, 1, 2, 3 and 5 show a damage line. Other ids keep the ability text set in
		// Start.
		if(id == 0 || id == 1 || id == 2 || id == 3 || id == 5){

			string preColor = "";
			string postColor = "";
			string additionDmgStr = "";

			if(GameController.GetHaveSkillUpDamage()){

				// Square-bracket codes are label colour markup and [-] ends a colour, so with the
				// bonus the range shows black and the "(+1)" green, as in "2~4 Damage (+1)".
				preColor = "[000000]";
				postColor = "[-]";

				additionDmgStr = "[00bb00] (+1) [-]";
				abilityLabel.color = Color.white;

			}

			if(minDamage != maxDamage){
				abilityLabel.text = minDamage+"~"+maxDamage+ " Damage";
			}else{
				abilityLabel.text = minDamage + " Damage";
			}

			// abilityDisLabel gets the plain range plus the green bonus, without the black wrap.
			abilityDisLabel.text = abilityLabel.text + additionDmgStr;
			abilityLabel.text = preColor + abilityLabel.text + postColor + additionDmgStr;

		}
			
	}
	
	public virtual void  AddBuff ( int point  ){
		
		// Buffs stack, so two calls with 1 turn 2~4 into 4~6. Id 2 is not buffed here but is reset
		// by RemoveBuff.
		if(id == 0 || id == 1 || id == 3 || id == 4){
			
			minDamage += point;
			maxDamage += point;
			
			UpdateDesc();
			
		}
		
	}
	
	public virtual void  RemoveBuff (){
		
		if(id == 0 || id == 1 || id == 2 || id == 3 || id == 4){
			
			minDamage = actualMinDamage;
			maxDamage = actualMaxDamage;
			
			UpdateDesc();
			
		}
		
	}
	
	public virtual void  DealMaxDamage (){
		
		if(id == 0 || id == 1 || id == 2 || id == 3 || id == 4){
			
			// Collapses the range to its top, so 2~4 becomes "4 Damage".
			minDamage = maxDamage;
			
			UpdateDesc();
			
		}
		
	}
	
	public virtual void  HideClosePanel (){
		
		closePanel.active = false;
		
	}
	
	public virtual void  ShowClosePanel (){
		
		closePanel.active = true;
		
	}
	
	public virtual void  Enable (){
		
		blackSprite.active = false;
		buttonEnabled = true;
		
		UpdateDesc();
		
	}
	
	public virtual void  Disable (){
		
		blackSprite.active = true;
		buttonEnabled = false;
		
		// Only UpdateDesc sets the colour back to white, and only when the damage-up bonus is
		// active.
		abilityLabel.color = Color.black;
		
	}
}
