/*
 * Sets a skill button's normal, pressed and hover sprites to the skill's Name from playerSkillList
 * with "-lock" or "-unlock" appended. The skill index comes from the object's name in Awake, so
 * Lock and UnLock work only after Awake has run. UnLock sets unlocked to true, and Lock does not
 * reset it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SkillPlayer : MonoBehaviour
{
	private int skillIndex;

	public string lockSprite;
	public string unLockSprite;
	
	public bool unlocked;
	   
	public virtual void Awake ()
	{
		// Everything after the first 11 characters of the name must parse as an integer; a name
		// shorter than 11 characters makes Substring throw, and a non-numeric tail makes int.Parse
		// throw.
		this.skillIndex = int.Parse(this.gameObject.name.Substring(11)); 
	}
	
	public virtual void Lock ()
	{
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).normalSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-lock";
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).pressedSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-lock";
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).hoverSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-lock";
	}
	
	public virtual void UnLock ()
	{
		this.unlocked=true;
		
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).normalSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-unlock";
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).pressedSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-unlock";
		(this.gameObject.GetComponent(typeof(UIButton)) as UIButton).hoverSprite = DataManager.playerSkill.playerSkillList[skillIndex].Name+"-unlock";
	}
}
