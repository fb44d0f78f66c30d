/*
 * Plays a scripted story sequence one dialog step at a time, with the step number held in
 * dialogID. Start fades the screen in, hides the speaker sprites and dialog UI, finds the
 * PanelBook and BGM objects and the AudioController on BGM, then runs the current step. Clicking
 * the collider calls NextStepHandler, which advances dialogID and calls CheckStep. CheckStep picks
 * a chapter coroutine by ID range; that coroutine shows the dialog text, switches backgrounds,
 * effects, tweens and sounds, and usually ends by revealing nextDialog so the player can advance.
 * The last step of each chapter loads another scene, chosen by the static flags goToTutor and
 * backToLobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]

public class MainStory : MonoBehaviour {
	
	/// <summary>
	/// Static, so it survives Application.LoadLevel; step 88 clears it after using it, so only one
	/// pass through the title story is sent to the tutorial scene.
	/// </summary>
	static public bool goToTutor=false;
	/// <summary>
	/// Static like goToTutor and never cleared here; while true, the closing steps 88, 98, 113, 121
	/// and 126 load Lobby instead of their usual scene.
	/// </summary>
	static public bool backToLobby=false;
	
	/// <summary>
	/// Serialized and editable, so the starting value picks the chapter Start plays; for example 91
	/// opens BeforePartOne at its first step.
	/// </summary>
	public int dialogID=0;
	public UILabel  dialogLabel;
	public GameObject dialogPanel;
	public UISprite enemySprite;
	public UISprite aliceSprite;
	/// <summary>
	/// Indices mean different backgrounds in each scene, depending on the array assigned there;
	/// each chapter swaps entries by index.
	/// </summary>
	public GameObject[] BGgameObject;
	public GameObject black;
	public GameObject bookFX;
	public GameObject aliceSitting;
	public GameObject clock;
	public GameObject clockFX;
	public GameObject flyingBookFX;
	public GameObject fogFX;
	public GameObject rainFX;
	public GameObject leafFX;
	public GameObject lavaFX;
	public GameObject thunderFlash;
	public GameObject firstText;
	/// <summary>
	/// Serves as the advance prompt: steps reveal it when they are ready for input, and
	/// NextStepHandler hides it again.
	/// </summary>
	public GameObject nextDialog;
	
	private GameObject book;
	private GameObject bgm;
	private AudioController sfx;
	
	public void Start(){
		StartCoroutine( FadeCut("StartScene"));
		aliceSprite.gameObject.SetActive(false);
		enemySprite.gameObject.SetActive(false);
		dialogPanel.SetActive(false);
		nextDialog.SetActive(false);
		book=GameObject.Find("PanelBook");
		bgm=GameObject.Find("BGM");
		// Every sound and music call below goes through this component, so the scene needs an
		// object named BGM that carries an AudioController.
		sfx = (AudioController) bgm.GetComponent( typeof(AudioController) );
		
		StartCoroutine( CheckStep() );
	}
	
	public void Update(){}
	

	public void NextStepHandler(GameObject sender) {
		// Only clicks from the object named Collider advance the story.
		if (sender.name=="Collider") {
			dialogID+=1;
			StartCoroutine( CheckStep() );
			// This is hidden after the step has started, which works because any step that reveals
			// nextDialog first waits at least one second; a step that revealed it before its first
			// yield would be hidden again right here.
			nextDialog.SetActive(false);
		}
	}
	
	/// <summary>
	/// Animates the alpha of the full-screen black object: CutScene fades to opaque in 0.5 s, holds
	/// until 2 s, then clears by 2.5 s; StartScene clears over 1 s; EndScene darkens over 1 s.
	/// </summary>
	public IEnumerator  FadeCut(string status ){
		//cut-scene
		if (status=="CutScene"){
			TweenAlpha.Begin(black, 0.5f , 1);
			yield return new WaitForSeconds (2);
			TweenAlpha.Begin(black, 0.5f , 0);
		}
		if (status=="StartScene"){
			TweenAlpha.Begin(black, 1 , 0);
		}
		if (status=="EndScene"){
			TweenAlpha.Begin(black, 1 , 1);
		}
		
	}
	
	/// <summary>
	/// Dispatches by range; for example dialogID 100 falls in 99–113 and starts BeforePartTwo,
	/// which shows Alice. Any ID outside these ranges and not 125 or 126 matches no branch, so no
	/// step runs.
	/// </summary>
	public IEnumerator  CheckStep(){
		if (dialogID>=84 && dialogID<89 ){
			StartCoroutine( BeforeTitleStory());
		}
		else if (dialogID>=91 && dialogID<99 ){
			StartCoroutine( BeforePartOne());
		}
		else if (dialogID>=99 && dialogID<114 ){
			StartCoroutine( BeforePartTwo());
		}
		else if (dialogID>=114 && dialogID<122 ){
			StartCoroutine( BeforePartThree());
		}
		else if (dialogID>=122 && dialogID<=124){
			StartCoroutine( AfterPartThree());
		}
		else if (dialogID==125){
			StartCoroutine( EndStory());
		}
		else if (dialogID==126){
			bookFX.SetActive(false);
			StartCoroutine( FadeCut("EndScene"));
			// The two-second wait lets the one-second EndScene fade finish before the scene
			// changes.
			yield return new WaitForSeconds(2);
			if (backToLobby){
				Application.LoadLevel ("Lobby");
			}
			else {
				Application.LoadLevel ("Credits");
			}
			sfx.PlayMusic(17);
		}
		
	}
	
	public IEnumerator  BeforeTitleStory(){
		var dialogDepth=11;
		// Indexes dialogList by dialogID, so the list must hold at least dialogID + 1 entries.
		dialogLabel.text=DataManager.dialog.dialogList[dialogID].Say;
		
		// Opening sequence, timed from the start: black at 0.5 s, title text fades in at 1 s,
		// fades out at 3 s, is deactivated at 3.5 s, the screen clears from 5.5 s, the panel
		// appears at 8.5 s and the prompt at 9.5 s.
		if (dialogID==84){
			BGgameObject[1].SetActive(false);
			TweenAlpha.Begin(black, 0.5f , 1);
			
			yield return new WaitForSeconds (1);
			TweenAlpha.Begin(firstText, 0.5f , 1);
			
			yield return new WaitForSeconds (2);
			TweenAlpha.Begin(firstText, 0.5f , 0);
			
			yield return new WaitForSeconds (0.5f);
			firstText.SetActive(false);
			
			yield return new WaitForSeconds (2);
			TweenAlpha.Begin(black, 0.5f , 0);
			
			yield return new WaitForSeconds (3);
			dialogPanel.SetActive(true);
			
			yield return new WaitForSeconds (1);
			nextDialog.SetActive(true);
		}
		
		else if(dialogID==85){
			yield return new WaitForSeconds (2);
			nextDialog.SetActive(true);
		}
		
		else if(dialogID==86){
			yield return new WaitForSeconds (1);
			// Pans the background to x = -430 over 3 s; the following 3 s wait makes the prompt
			// appear as the pan ends.
			TweenPosition.Begin(BGgameObject[0], 3, new Vector3(-430 , 0 , 0));
			
			yield return new WaitForSeconds (3);
			nextDialog.SetActive(true);
		}
		
		else if (dialogID==87){
			//Cut- scene
			StartCoroutine( FadeCut("CutScene"));
			dialogPanel.SetActive(false);
		
			// The cut-scene black is opaque from 0.5 s to 2 s, so swapping backgrounds at 1 s
			// happens off screen.
			yield return new WaitForSeconds (1);
			BGgameObject[0].SetActive(false);
			BGgameObject[1].SetActive(true);
			
			yield return new WaitForSeconds (2);
			sfx.PlaySound("kick");
			
			yield return new WaitForSeconds (1);
			dialogPanel.SetActive(true);
			nextDialog.SetActive(true);
		}
		else if(dialogID==88){
			yield return new WaitForSeconds (3);
			StartCoroutine( FadeCut("EndScene"));
			bgm.audio.Stop();
			
			yield return new WaitForSeconds (1);
			UIPanel panel=(UIPanel) dialogPanel.GetComponent(typeof(UIPanel));
			// Sets the NGUI panel depth, which orders panels when drawing, before the final line
			// is shown during the EndScene fade.
			panel.depth=dialogDepth;
			dialogLabel.text="Nooooooooooooo!!!";
			
			yield return new WaitForSeconds (0.5f);
			sfx.PlaySound("scream");
			
			yield return new WaitForSeconds (5);
			
			if (goToTutor){
				goToTutor=false;
				Application.LoadLevel("Story_1BeforePartOne" );
			}
			else if (backToLobby){
				Application.LoadLevel ("Lobby");
			}
			else Application.LoadLevel ("Title");
		}
	}
	
	public IEnumerator  BeforePartOne(){
		dialogLabel.text=DataManager.dialog.dialogList[dialogID].Say;
		
		if (dialogID==91){
			bgm.audio.Stop();
			BGgameObject[1].SetActive(false);
			
			yield return new WaitForSeconds (1);
			sfx.PlaySound("goodBook");
			flyingBookFX.SetActive(true);
			TweenAlpha.Begin(book, 0.5f  , 1); 
			
			yield return new WaitForSeconds (1);
			enemySprite.gameObject.SetActive(false);
			aliceSprite.gameObject.SetActive(false);
			dialogPanel.SetActive(true);
	
			yield return new WaitForSeconds (2);
			nextDialog.SetActive(true);
		}
		else  if (dialogID==92){
			yield return new WaitForSeconds (1);
			nextDialog.SetActive(true);
		}
		else  if (dialogID==93){ 
			// Stands Alice up and fades out; footsteps play at 0.5 s, and at 4 s the screen fades
			// back in while the background switches and the music changes.
			TweenAlpha.Begin(book, 0.5f , 0);
			flyingBookFX.SetActive(false);
			aliceSitting.SetActive(false);//alice stand up
			dialogPanel.SetActive(false);
			StartCoroutine( FadeCut("EndScene"));

			yield return new WaitForSeconds (0.5f);
			sfx.PlaySound("footstep");
			
			yield return new WaitForSeconds (3.5f);
			StartCoroutine( FadeCut("StartScene"));
			sfx.PlayMusic(8);
			BGgameObject[0].SetActive(false);//change bg
			BGgameObject[1].SetActive(true);//wonderland
			
			yield return new WaitForSeconds (3);
			dialogPanel.SetActive(true);
			// The panel appears at 7 s, and AliceAnimation shows the prompt one second later.
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==94 || dialogID==96){
			StartCoroutine (EnemyAnimation());
		}
		else if (dialogID==95){
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==97){
			TweenAlpha.Begin(book, 0.5f  , 1); 
			sfx.PlaySound("goodBook");
			flyingBookFX.SetActive(true);
			dialogPanel.SetActive(false);
			
			yield return new WaitForSeconds (2);
			dialogPanel.SetActive(true);
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==98){
			enemySprite.gameObject.SetActive(false);
			aliceSprite.gameObject.SetActive(false);
			
			yield return new WaitForSeconds (5);
			flyingBookFX.SetActive (false);			
			StartCoroutine( FadeCut("EndScene"));
			// As at 126, the scene loads 2 seconds after the EndScene fade starts, so the fade is
			// seen to finish; the same holds at 113 and 121.
			yield return new WaitForSeconds(2);
			if (backToLobby){
				Application.LoadLevel ("Lobby");
			}
			else Application.LoadLevel("MainMenu");
			
		}
	}
	
	public IEnumerator   BeforePartTwo (){
		dialogLabel.text=DataManager.dialog.dialogList[dialogID].Say;
		
		if (dialogID==99){
			bgm.audio.Stop();
			sfx.PlaySound("talkWithHat");
			
			BGgameObject[1].SetActive(false);
			BGgameObject[2].SetActive(false);
			BGgameObject[3].SetActive(false);
			yield return new WaitForSeconds (2);
			dialogPanel.SetActive(true);
			// The same enemySprite is reused for every character; setting spriteName here decides
			// who EnemyAnimation shows in later steps.
			enemySprite.spriteName="hat";
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==100 || dialogID==102 || dialogID==104 || dialogID==106 ){
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==101){
			aliceSprite.gameObject.SetActive(false);
			StartCoroutine( FadeCut("CutScene"));		
			sfx.PlayMusic(10);	
			dialogPanel.SetActive(false);
			// At 1 s the cut-scene black covers the screen, so the background swap is hidden.
			yield return new WaitForSeconds (1);
			BGgameObject[0].SetActive(false);
			BGgameObject[1].SetActive(true);//forest
			BGgameObject[2].SetActive(false);
			BGgameObject[3].SetActive(true);//forest with leaf

			leafFX.SetActive(true);
			
			yield return new WaitForSeconds (4);
			dialogPanel.SetActive(true);
			enemySprite.spriteName="bird";
			StartCoroutine( EnemyAnimation());
			yield return new WaitForSeconds (2);
			// Two seconds after the bird appears, BGgameObject[3] fades out over 0.8 s.
			TweenAlpha.Begin(BGgameObject[3], 0.8f , 0);
		}
		else if (dialogID==103 || dialogID==107 || dialogID==108 || dialogID==110 || dialogID==112 ){
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==105){
			StartCoroutine( FadeCut("CutScene"));	
			leafFX.SetActive(false);
			bgm.audio.Stop();
			sfx.PlaySound("inWhiteCastle");
			dialogPanel.SetActive(false);
			// As in step 101, the swap at 1 s falls inside the cut-scene's opaque window.
			yield return new WaitForSeconds (1);
			BGgameObject[0].SetActive(false);
			BGgameObject[1].SetActive(false); //forest
			BGgameObject[2].SetActive(true); //whiteCastle
			yield return new WaitForSeconds (3);
			dialogPanel.SetActive(true);
			enemySprite.spriteName="white";
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==109){
			TweenAlpha.Begin(book, 0.5f  , 1); 
			sfx.PlaySound("badBook");
			flyingBookFX.SetActive(true);
			fogFX.SetActive(true);
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==113){
			enemySprite.gameObject.SetActive(false);
			aliceSprite.gameObject.SetActive(false);
			sfx.PlaySound("badBook");
			yield return new WaitForSeconds (5);
			flyingBookFX.SetActive(false);
			fogFX.SetActive(false);
			StartCoroutine( FadeCut("EndScene"));
			yield return new WaitForSeconds(2);
			if (backToLobby){
				Application.LoadLevel ("Lobby");
			}
			else Application.LoadLevel ("MainMenu");
		}
		else if (dialogID==111){
			sfx.PlayMusic(12);
			StartCoroutine( AliceAnimation());
		}
	}
	
	public IEnumerator   BeforePartThree (){
		dialogLabel.text=DataManager.dialog.dialogList[dialogID].Say;
		
		if (dialogID==114){
			sfx.PlayMusic(13);
			BGgameObject[1].SetActive(false); //forest
			yield return new WaitForSeconds (2);
			nextDialog.SetActive(true);
			dialogPanel.SetActive(true);
			enemySprite.spriteName="white";
			// The tint stays on the shared sprite until step 119 resets it to white.
			enemySprite.color= Color.cyan;
			StartCoroutine( EnemyAnimation());
			yield return new WaitForSeconds (1);
			sfx.PlaySound("goodBook");
		}
		
		else if (dialogID==116){
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==115 || dialogID==117 || dialogID==120){	
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==118){
			sfx.PlayMusic(14);
			StartCoroutine( FadeCut("CutScene"));	
			dialogPanel.SetActive(false);
			rainFX.SetActive(true);
			thunderFlash.SetActive(true);
			// The background swap at 1 s falls inside the cut-scene black; lava and the dialog
			// return at 3 s.
			yield return new WaitForSeconds (1);
			sfx.PlaySound("thunder");
			BGgameObject[0].SetActive(false);
			BGgameObject[1].SetActive(true);//roseKingdom
			yield return new WaitForSeconds (2);
			lavaFX.SetActive(true);
			
			dialogPanel.SetActive(true);
			// The rose sprite is set while Alice speaks, so EnemyAnimation at step 119 shows it.
			enemySprite.spriteName="rose";
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==119){
			enemySprite.color=Color.white;
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==121){
			enemySprite.gameObject.SetActive(true);
			aliceSprite.gameObject.SetActive(false);
			rainFX.SetActive(false);
			thunderFlash.SetActive(false);
			yield return new WaitForSeconds (5);
			StartCoroutine( FadeCut("EndScene"));
			yield return new WaitForSeconds(2);
			if (backToLobby){
				Application.LoadLevel ("Lobby");
			}
			else Application.LoadLevel ("MainMenu");
		}
	}
	
	public IEnumerator   AfterPartThree (){
		dialogLabel.text=DataManager.dialog.dialogList[dialogID].Say;
		
		if(dialogID==122){
			BGgameObject[1].SetActive(false);
			// Hides the clock so that EndStory can later fade it in from nothing.
			clock.SetActive(false);
			sfx.PlayMusic(12);
			yield return new WaitForSeconds (2);
			nextDialog.SetActive(true);
			dialogPanel.SetActive(true);
			
			enemySprite.spriteName="red";
			StartCoroutine( EnemyAnimation());
		}
		else if (dialogID==123){
			StartCoroutine( AliceAnimation());
		}
		else if (dialogID==124){
			StartCoroutine( EnemyAnimation());
		}
	}
	
	/// <summary>
	/// Runs without player input for about 29 s: darken at 0 s, clock fades in at 2 s and out at 7
	/// s, a second EndScene at 8 s, fade in at 10 s, a background zoom and a pan to x = 180 over 6
	/// s from 13 s, a pan to x = -180 over 4 s from 20 s, bookFX on at 24 s, and the prompt at 29
	/// s, which leads to step 126.
	/// </summary>
	public IEnumerator   EndStory (){
		StartCoroutine( FadeCut("EndScene"));
		yield return new WaitForSeconds (1);
		BGgameObject[0].SetActive(false);
		dialogPanel.SetActive(false);
		BGgameObject[1].SetActive(true);	
		
		sfx.PlayMusic(4);
		yield return new WaitForSeconds (1);
		sfx.PlaySound("goodBook");
		clock.SetActive(true);
		TweenAlpha.Begin(clock, 0.8f , 1);
		clockFX.SetActive(true);
		
		yield return new WaitForSeconds (5);
		TweenAlpha.Begin(clock, 0.8f , 0);
		sfx.PlaySound("recovery");
		clockFX.SetActive(false);
		
		yield return new WaitForSeconds (1);
		StartCoroutine( FadeCut("EndScene"));
		
		yield return new WaitForSeconds (2);
		StartCoroutine( FadeCut("StartScene"));
		bgm.audio.Stop();
		sfx.PlaySound("bedroom");
		yield return new WaitForSeconds (1);
		BGgameObject[0].SetActive(false);
		BGgameObject[1].SetActive(true);
		yield return new WaitForSeconds (2);
		TweenScale.Begin(BGgameObject[1], 6, new Vector3(1 , 1 , 1));
		TweenPosition.Begin(BGgameObject[1], 6, new Vector3(180 , 0 , 0));
		
		yield return new WaitForSeconds (7);
		TweenPosition.Begin(BGgameObject[1], 4, new Vector3(-180 , 0 , 0));
		
		yield return new WaitForSeconds (4);
		bookFX.SetActive(true);
		
		yield return new WaitForSeconds (5);
		nextDialog.SetActive(true);
	}
	
	/// <summary>
	/// Common step ending: shows Alice, hides the enemy sprite, and reveals the prompt after one
	/// second so the line can be read first.
	/// </summary>
	public IEnumerator   AliceAnimation (){
		enemySprite.gameObject.SetActive(false);
		aliceSprite.gameObject.SetActive(true);
		yield return new WaitForSeconds (1);
		nextDialog.SetActive(true);
	}
	
	/// <summary>
	/// Mirror of AliceAnimation: shows the enemy sprite, with whatever spriteName and color the
	/// earlier steps left on it.
	/// </summary>
	public IEnumerator   EnemyAnimation (){
		enemySprite.gameObject.SetActive(true);
		aliceSprite.gameObject.SetActive(false);
		yield return new WaitForSeconds (1);
		nextDialog.SetActive(true);
	}
}
