/*
 * Drives the title screen. Start loads the profile, fades in, starts music and restores the saved
 * mute setting. It also hides Continue when IsNewProfile is 0. TitleScene routes every button
 * press by the sender's name: scene buttons fade out, wait 0.3 s and load a scene, while other
 * buttons open or close the settings and confirmation panels or toggle the mute state. Confirming
 * a new game resets and reloads the profile before loading the opening story.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TitleController : MonoBehaviour 
{
	public GameObject settingPanel;		
	public GameObject menuPopupPanel;		
	public string		newGameDesc;
	public string		newGameTopic;
	public GameObject PanelBGPopup;
	public UIButton soundButton;	
	[HideInInspector]
	public bool			onSound = true;
	
	public GameObject continueButton;
	
	AlphaBlack black;
	
	private AudioController sfx;
	private GameObject bgm;
	
	// Use this for initialization
	public virtual void Start () 
	{		
		DataManager.LoadProfile();
		
		EventManager.OnEnterTitle();
		
		black = (AlphaBlack) GameObject.Find("TextureBlack").GetComponent(typeof(AlphaBlack));
		black.StartFade();
		
		bgm = GameObject.Find("BGM");
		sfx = (AudioController) bgm.GetComponent(typeof(AudioController));
		
		sfx.PlayMusic(0);
		
		// The "Sound" preference holds 1 for muted and 0 for sound on, as written by the Mute
		// branch. A missing key reads as 0, so sound starts on.
		if( PlayerPrefs.GetInt("Sound") == 1 )
		{
			onSound = !onSound;
			
			
			soundButton.normalSprite = "buttonMuted";
			soundButton.pressedSprite = "buttonMuted-Ac";
			soundButton.hoverSprite = "buttonMuted";
			
			soundButton.tweenTarget.GetComponent<UISprite>().spriteName = "buttonMuted";
			AudioSource audio = (AudioSource) bgm.GetComponent(typeof(AudioSource));		
			audio.mute = true;		
		}
		
		// The same IsNewProfile value of 0 also makes New Game skip the confirmation popup.
		if(DataManager.player.IsNewProfile == 0)
			continueButton.SetActive(false);
	}
	
	public virtual IEnumerator TitleScene(GameObject sender)
	{
		sfx.PlaySound("tapbutton");

		// When IsNewProfile is 0, New Game goes straight into the story. Otherwise a confirmation
		// popup opens, with the inspector texts copied into labels found by name, because
		// confirming erases the profile.
		if( sender.name == "Image Button_NewGame" )
            if(DataManager.player.IsNewProfile == 0)
            {
                black.EndFade();

                yield return new WaitForSeconds(0.3f);

                Application.LoadLevel("Story_1BeforePartOne");
            }
            else
            {
                menuPopupPanel.SetActive(true);
                PanelBGPopup.SetActive(true);

                UILabel newGameDescLabel = (UILabel) GameObject.Find("LabelTextConfirm").GetComponent(typeof(UILabel));
                newGameDescLabel.text = newGameDesc;
                UILabel newGameTopicLabel = (UILabel)GameObject.Find("LabelTopic").GetComponent(typeof(UILabel));
                newGameTopicLabel.text = newGameTopic;
            }
			
		if( sender.name == "Image Button_Continue" )
        {
            black.EndFade();

            // Each scene change waits 0.3 s after starting the fade-out so the fade can play
            // first.
            yield return new WaitForSeconds(0.3f);

			Application.LoadLevel("Lobby");
        }
		
		if( sender.name == "Image Button_Credit" )
        {
            black.EndFade();

            yield return new WaitForSeconds(0.3f);

			Application.LoadLevel("Credits");
        }
		
		if( sender.name == "Image Button_Setting" )
			settingPanel.SetActive(true);
			
		if( sender.name == "Image Button_Tutorial" )
        {
            black.EndFade();

            yield return new WaitForSeconds(0.3f);

			Application.LoadLevel("Tutorial");
        }

		if( sender.name == "Image Button_Resume" )
		{	
			settingPanel.SetActive(false);
			PanelBGPopup.SetActive(false);
		}
		
		// Each press toggles the state, swaps the button sprites, mutes or unmutes the BGM source
		// and saves the choice that Start reads.
		if( sender.name == "Image Button_Mute" )
		{
			onSound = !onSound;
			
			UIButton senderButton = (UIButton) sender.GetComponent(typeof(UIButton));
			
			AudioSource audio = (AudioSource) bgm.GetComponent(typeof(AudioSource));
			
			print ("Sound : " + onSound);
									
			
			if(!onSound)
			{
				senderButton.normalSprite = "buttonMuted";
				senderButton.pressedSprite = "buttonMuted-Ac";
				senderButton.hoverSprite = "buttonMuted";
				
				soundButton.tweenTarget.GetComponent<UISprite>().spriteName = "buttonMuted";
				audio.mute = true;
				
	                PlayerPrefs.SetInt("Sound", 1);
			}
			else
			{
				senderButton.normalSprite = "buttonSound";
				senderButton.pressedSprite = "buttonSound-Ac";
				senderButton.hoverSprite = "buttonSound";
				
				soundButton.tweenTarget.GetComponent<UISprite>().spriteName = "buttonSound";
				audio.mute = false;
				
	               PlayerPrefs.SetInt("Sound", 0);
			}
		}
		
		if( sender.name == "Image Button_yes")
		{
			// The profile is reloaded right after the reset so DataManager.player holds the fresh
			// data. goToTutor is set before the story scene loads.
			DataManager.ResetProfile();
			DataManager.LoadProfile();				
				
			print("Del all data");
			
			black.EndFade();
			
			yield return new WaitForSeconds(0.3f);
			
            MainStory.goToTutor = true;
        	
			Application.LoadLevel("Story_0BeforeTitle");
				
			bgm.audio.Stop();
			
			sfx.PlaySound("startStory");
			
		}
		
		if( sender.name == "Image Button_no")
		{
			// No closes the popup and leaves the profile untouched.
			menuPopupPanel.SetActive(false);
			PanelBGPopup.SetActive(false);
		}
		
	}
	
	public virtual void Share()
	{
		print("Share");
		// The callback does nothing, so the result of the post is not used.
		ShareManager.PostRecommend(new ActionCallable(()=>{DoNothing();}));
	}
	
	public virtual void Invite()
	{
		print("Invite");
		ShareManager.Invite(new ActionCallable(()=>{DoNothing();}));
	}
	
	public virtual void Like()
	{
		print("Like");
		ShareManager.OpenFacebookURL();
	}
	
	public virtual void ShowLeaderboard(){}
	
	public virtual void DoNothing(){}
}
