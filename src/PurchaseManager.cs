/*
 * Runs the potion shop: it shows the player's HP and MP potion counts and opens a confirm panel
 * for the chosen potion. On Yes it calls IAPManager.Purchase with product 0 for red or 1 for blue
 * and hands it the success and fail callbacks. Success adds potions by the returned index, updates
 * the label, triggers the "BuyPot" animation on the label's parent and saves the profile. Both
 * outcomes end in AfterPurchase, which shows the status and then switches panels. isRed carries
 * the choice from BeforePurchase to the Yes branch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PurchaseManager : MonoBehaviour
{
	public UILabel HpPotionAmountLabel;
	public UILabel MpPotionAmountLabel;
	public GameObject purchasePanel;
	public UISprite potionSprite;
	public GameObject beforePurchasePanel;
	public GameObject loadingPanel;
	public GameObject afterPurchasePanel;
	public UILabel statusPurchaseLabel;
	
	private AudioController sfx;

	/// <summary>
	/// Written by BeforePurchase and read when Yes is pressed; if no colour was chosen, it stays
	/// false and Yes buys product 1.
	/// </summary>
	private bool isRed;

	// Use this for initialization
	public virtual void Start ()
	{
		GameObject bgm = GameObject.Find("BGM");
		sfx = bgm.GetComponent(typeof(AudioController)) as AudioController;

		HpPotionAmountLabel.text=DataManager.player.HpPotionAmount+string.Empty;
		MpPotionAmountLabel.text=DataManager.player.MpPotionAmount+string.Empty;
	}
	
	public virtual void BuyPotion (GameObject sender)
	{	
		if(sender.name=="Image Button_HPpotion"){
			sfx.PlaySound("tapbutton");
			BeforePurchase("Red");
		}

		if(sender.name=="Image Button_MPpotion"){
			sfx.PlaySound("tapbutton");
			BeforePurchase("Blue");
		}
		
		if(sender.name=="Image Button_Yes"){
			// The loading panel covers the wait until IAPManager invokes one of the two callbacks.
			loadingPanel.SetActive(true);
			beforePurchasePanel.SetActive(false);
			if(isRed) 
				IAPManager.Purchase(0,1,new ActionCallable(PurchaseSuccess),new ActionCallable(PurchaseFail));
			else 
				IAPManager.Purchase(1,1,new ActionCallable(PurchaseSuccess),new ActionCallable(PurchaseFail));
		}

		if(sender.name=="Image Button_No"){
			sfx.PlaySound("tapbutton");
			purchasePanel.SetActive(false);
		}

		if(sender.name=="Image Button_OK"){
			sfx.PlaySound("tapbutton");
			purchasePanel.SetActive(false);
		}
	}
	
	/// <summary>
	/// A colour other than "Red" or "Blue" still opens the panel but leaves the sprite and isRed as
	/// they were.
	/// </summary>
	public virtual void BeforePurchase (string colorPotion)
	{
		purchasePanel.SetActive(true);
		beforePurchasePanel.SetActive(true);
		afterPurchasePanel.SetActive(false);
		if(colorPotion=="Red"){
			potionSprite.spriteName = "HPpotion";
			isRed=true;
		} else if(colorPotion=="Blue"){
			potionSprite.spriteName = "MPpotion";
			isRed=false;
		}
	}
	
	public virtual void PurchaseSuccess (int index,int quantity)
	{
		// The potion type comes from the callback's index, not from isRed, and each success adds
		// 5; for example 3 HP potions become 8.
		if(index==0) {
			DataManager.player.HpPotionAmount=DataManager.player.HpPotionAmount+5;
			this.HpPotionAmountLabel.text = DataManager.player.HpPotionAmount+string.Empty;
			(this.HpPotionAmountLabel.gameObject.transform.parent.GetComponent(typeof(Animator)) as Animator).SetTrigger("BuyPot");
		} else if(index==1) {
			DataManager.player.MpPotionAmount=DataManager.player.MpPotionAmount+5;
			this.MpPotionAmountLabel.text = DataManager.player.MpPotionAmount+string.Empty;
			(this.MpPotionAmountLabel.gameObject.transform.parent.GetComponent(typeof(Animator)) as Animator).SetTrigger("BuyPot");
		}
		// The profile is saved whatever the index; an index other than 0 or 1 saves without
		// changing any count.
		DataManager.SaveProfile();
		StartCoroutine(AfterPurchase("success"));
	}
            
	/// <summary>
	/// A failure goes through the same panel sequence as a success, with the fail status text.
	/// </summary>
	public virtual void PurchaseFail (string error)
	{
		StartCoroutine(AfterPurchase("fail"));
	}

	/// <summary>
	/// The status text and sound come right away, and the after-purchase panel replaces the confirm
	/// panel one second later in scaled time.
	/// </summary>
	public virtual IEnumerator AfterPurchase (string status)
	{
		loadingPanel.SetActive(false);
		if(status=="success") statusPurchaseLabel.text="Purchase Successfully!!";
		else if(status=="fail") statusPurchaseLabel.text="Purchase Fail!!";
		sfx.PlaySound("upgrade");
		yield return new WaitForSeconds(1f); 
		beforePurchasePanel.SetActive(false);
		afterPurchasePanel.SetActive(true);
	}	
}
