/*
 * Runs the world-selection lobby. On start it loads and saves the profile, starts the lobby music
 * and marks each entry in partList as playable or locked. It then slides the panels in and scrolls
 * to the entry before the first locked part. After a drag, a check finds the world behind the play
 * button and shows the button only when CheckCanPlayLobby returns 0. Back and play slide the
 * panels out, then load the Title or MainMenu scene after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LobbyController :MonoBehaviour{
	public GameObject playButton;
	public UIScrollView scrollView;
	public GameObject[] animat;

	/// <summary>
	/// Part number of the current selection, parsed from an object name; it stays 0 until a
	/// selection, drag check or play press sets it.
	/// </summary>
	private int worldIndex;
	private AlphaBlack black;

	public System.Collections.Generic.List<GameObject> partList = new System.Collections.Generic.List<GameObject>();
	private int startPart;

	public virtual void Start(){
		
		DataManager.LoadProfile();
		DataManager.SaveProfile();
		

		GameObject g = GameObject.Find("BGM");
		AudioController audio = (AudioController)g.GetComponent(typeof(AudioController));
		audio.PlayMusic(0);
		// This must be set before StartAnimat starts, because that coroutine calls StartFade
		// before its first yield.
		black = (AlphaBlack)GameObject.Find("TextureBlack").GetComponent(typeof(AlphaBlack));
		
		playButton.SetActive(false);

		// The coroutine runs only up to its first yield here, so SetupPartForStart below has
		// already set startPart when the coroutine reads it after the 0.1 second wait.
		StartCoroutine(StartAnimat ());
		scrollView.onDragFinishedOut = OnDragFinished;
		SetupPartForStart ();

		if (MainStory.backToLobby == true) {
			MainStory.backToLobby = false;
			MovieController.Instance ().OpenMoviePanel ();
		}

	}

	

	public virtual System.Collections.IEnumerator PressButton(GameObject sender){
		
		if (sender.name == "Image Button_Back") {
			TapButtonAudio ();
			EndAnimat ();
			yield return new WaitForSeconds (0.3f);
			Application.LoadLevel ("Title");
		}else if (sender.name == "Image Button_Play") {
			RaycastHit hit = new RaycastHit();
			if (Physics.Linecast(sender.transform.position, sender.transform.position + new Vector3(0,0,2), out hit)){

				// A 2-unit linecast along +z finds the entry behind the button, and the characters
				// after the first eleven of its name are parsed as the part number. With no hit,
				// the previous worldIndex is kept.
				worldIndex = int.Parse(hit.collider.name.Substring(11));
				MainMenu.partSelected = worldIndex;
				// Parts above the Part of the stage list's last entry end the coroutine with no
				// sound and no scene change.
				if(worldIndex > DataManager.stage.stageList[DataManager.stage.stageList.Count-1].Part) yield break;
			}
			
			TapButtonAudio ();
			Debug.Log ("Load World " + worldIndex);
			EndAnimat ();
			// This wait matches the 0.3 second tweens in EndAnimat.
			yield return new WaitForSeconds (0.3f);
			Application.LoadLevel ("MainMenu");
			
		}
	}


	public virtual void SelectWorld(GameObject sender){
		worldIndex = int.Parse(sender.name.Substring(11));
		Debug.Log (worldIndex);
		if (CheckCanPlayLobby (worldIndex) > 0) {
			playButton.SetActive(false);
			
		} else {
			
			playButton.SetActive(true);
		}
		
		
	}

	public virtual void OnPressWorld(){
		// Stopping by name works only because OnDragFinished starts WaitAndCheck by name; this
		// cancels a pending check when a world is touched again.
		StopCoroutine("WaitAndCheck");
		playButton.SetActive (false);
	}

	public virtual void OnDragFinished(){
		StartCoroutine("WaitAndCheck");
	}

	public virtual System.Collections.IEnumerator WaitAndCheck(){

		// The wait lets the scroll view settle before the linecast tests which entry lies behind
		// the button.
		yield return new WaitForSeconds (0.2f);
		RaycastHit hit = new RaycastHit();
		if (Physics.Linecast(playButton.transform.position, playButton.transform.position + new Vector3(0,0,2), out hit)){
			
			worldIndex = int.Parse(hit.collider.name.Substring(11));
			MainMenu.partSelected = worldIndex;
			if(CheckCanPlayLobby(worldIndex) > 0){
				playButton.SetActive(false);

			}else{
				playButton.SetActive(true);
			}
		}
	}

	public virtual void SetupPartForStart(){
		UISprite sprite = null;
		UITexture texture = null;

		int oldDepth = 0;
		int newDepth= 0;
		bool foundStart = false;

		foreach (GameObject bg in partList){

			//Border and world image
			if (!bg.gameObject.active){
				continue;
			}
			// A locked part gets its texture and border depths swapped, its name replaced by
			// question marks and its progress hidden, while a playable part shows its progress
			// string.
			if (CheckCanPlayLobby (int.Parse(bg.name.Substring(11))) > 0){
				//World BG progress
				if (CheckCanPlayLobby (int.Parse(bg.name.Substring(11))) == 2) {
					
					((UILabel)bg.transform.FindChild("Progress Group").FindChild("Label").GetComponent(typeof(UILabel))).text = GetProgressString(int.Parse(bg.name.Substring(11)));
				}else{
			
					sprite = (UISprite)bg.transform.FindChild("TextureBorder").GetComponent(typeof(UISprite));
					texture = (UITexture)bg.transform.FindChild("TextureWorld").GetComponent(typeof(UITexture));
					
					
					oldDepth = texture.depth;
					newDepth = sprite.depth;
					
					texture.depth = newDepth;
					sprite.depth = oldDepth;
					
					((UILabel)bg.transform.FindChild("LabelStageName").GetComponent(typeof(UILabel))).text = "??????";
					bg.transform.FindChild("Progress Group").gameObject.SetActive(false);
					if(!foundStart){
						// startPart is used as a partList index in StartAnimat; it stays 0 if no
						// active part is locked.
						startPart = int.Parse(bg.name.Substring(11))-1;
						foundStart =true;
					}
				}

			}else{
				((UILabel)bg.transform.FindChild("Progress Group").FindChild("Label").GetComponent(typeof(UILabel))).text = GetProgressString(int.Parse(bg.name.Substring(11)));
			}
			
			
		}
	}

	/// <summary>
	/// For example, three stages in the part with player progress 1, 1 and 0 gives "2/3".
	/// </summary>
	public virtual string GetProgressString(int part){
		int total = 0;
		foreach(Stage stage in DataManager.stage.stageList){
			if(stage.Part == part){
				total++;
			}
		}
		int progressTotal = 0;
		foreach(StageProgress progress in DataManager.player.stageProgressList){
			if(progress.Part == part){
				progressTotal += progress.Progress;
			}
		}
		return progressTotal + "/" + total;
	}


	//AnimationList
	public virtual System.Collections.IEnumerator StartAnimat(){
		black.StartFade();
		// A duration of 0 snaps the panels off screen before they slide in.
		TweenPosition.Begin(animat[0],0,new Vector3(0,370,0));
		TweenPosition.Begin(animat[1],0,new Vector3(0,-560,0));
		TweenPosition.Begin(animat[2],0,new Vector3(-100,0,0));
		
		//check when back to lobby
		yield return new WaitForSeconds(0.1f);
		// Shifting by the negative local x brings partList[startPart] to the scroll view's origin.
		scrollView.MoveRelative (new Vector3(-1.0f*partList[startPart].transform.localPosition.x,0,0));
		
		// The panels overshoot for 0.7 seconds, then settle 10 units back over 0.3 seconds.
		TweenPosition.Begin(animat[0],0.7f,new Vector3(0,205,0));
		TweenPosition.Begin(animat[1],0.7f,new Vector3(0,-30,0));
		yield return new WaitForSeconds(0.8f);
		TweenPosition.Begin(animat[0],0.3f,new Vector3(0,215,0));
		TweenPosition.Begin(animat[1],0.3f,new Vector3(0,-40,0));
		TweenPosition.Begin(animat[2],0.3f,new Vector3(0,0,0));
		
		if (CheckCanPlayLobby (worldIndex) > 0) {
			playButton.SetActive(false);
		} else {
			
			playButton.SetActive(true);
		}
	}
	
	public virtual void EndAnimat(){
		black.EndFade();
		playButton.SetActive(false);
		// These are the same off-screen positions that StartAnimat snaps to.
		TweenPosition.Begin(animat[0],0.3f,new Vector3(0,370,0));
		TweenPosition.Begin(animat[1],0.3f,new Vector3(0,-560,0));
		TweenPosition.Begin(animat[2],0.3f,new Vector3(-100,0,0));
	}
	
	//Sound
	public virtual void TapButtonAudio(){
		GameObject g = GameObject.Find("BGM");
		AudioController audio = (AudioController)g.GetComponent(typeof(AudioController));
		audio.PlaySound("tapbutton");
	}


	/// <summary>
	/// Returns 1 when the part is locked and 0 when it is playable, judged from the previous part's
	/// stage count and the player's progress.
	/// </summary>
	public virtual int CheckCanPlayLobby(int part){
		
		if(part > DataManager.stage.stageList[DataManager.stage.stageList.Count-1].Part){
			return 1;
		}
		
		int newWorldTotal = 0;
		int oldWorldTotal=0;
		bool foundStartStage =false;
		int startStageId =0;
		int oldWorldLastStage=0;
		// oldWorldLastStage ends as the ID of the previous part's last stage in list order.
		foreach(Stage stage in DataManager.stage.stageList){
			if(stage.Part == part){
				newWorldTotal++;
			}else if(stage.Part == part-1){
				oldWorldTotal++;
				oldWorldLastStage = stage.ID;
			}
		}
		
		int newWorldProgress = 0;
		int oldWorldProgress = 0;
		int oldWorldProgressSum =0;
		int oldWorldLastProgress =0;
		int totalProgress =0;
		foreach(StageProgress progress in DataManager.player.stageProgressList){
			if(progress.Part == part){
				newWorldProgress++;
				totalProgress += progress.Progress;
				// startStageId is the ID of the first progress entry in this part, or 0 if there
				// is none.
				if(!foundStartStage){
					startStageId = progress.ID;
					foundStartStage = true;
				}
			}else if(progress.Part == part-1){
				oldWorldProgress++;
				oldWorldProgressSum+= progress.Progress;
				oldWorldLastProgress = progress.Progress;

				// Any zero-progress entry in the previous part locks this part at once.
				if(progress.Progress == 0){
					return 1;
				}
			}
		}
		if(part == 0 && totalProgress != 0){
			return 0;
		}
		else if(part!=0 && startStageId-1 != oldWorldLastStage && oldWorldProgressSum <oldWorldTotal ){
			return 1;
		}
		else if(newWorldTotal > newWorldProgress && oldWorldProgressSum <oldWorldTotal){
			return 1;
		}
		else{
			return 0;
		}
		
	}

}
