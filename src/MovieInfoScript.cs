/*
 * Represents one story movie entry. SetupMovie uses the player's progress to decide whether the
 * entry can play, and tints its texture and label white or gray to match. OpenMovie loads the
 * matching story scene only when the entry can play.
 */
using UnityEngine;
using System;
using MiniJSONDecode;

[Serializable]
public class MovieInfoScript : MonoBehaviour {
	
	public int index;
	public UITexture uiTexture;
	public UILabel uiLabel;
	private bool canPlay = true;
	
	// Use this for initialization
	public virtual void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
		
	}
	
	public virtual void SetupMovie() {
		// Indices 0 and 1 are always enabled. Index 2 needs Part 1 reached and index 3 needs Part
		// 2. Index 4 needs the last stage ID, which is the stage count minus one: with 10 stages
		// that is ID 9. Any other index leaves the colors and canPlay unchanged.
		if (index < 2)
			this.EnableMovie();
		else if (index == 2) {
			if (DataManager.player.GetLastStage().Part >= 1)
				this.EnableMovie();
			else
				this.DisableMovie();
		}
		else if (index == 3) {
			if (DataManager.player.GetLastStage().Part >= 2)
				this.EnableMovie();
			else
				this.DisableMovie();
		}
		else if (index == 4) {
			if (DataManager.player.GetLastStage().ID == DataManager.stage.stageList.Count-1) //last stage
				this.EnableMovie();
			else
				this.DisableMovie();
		}
	}
	
	private void EnableMovie() {
		uiTexture.color = Color.white;
		uiLabel.color = Color.white;
		canPlay = true;
	}
	
	private void DisableMovie() {
		uiTexture.color = Color.gray;
		uiLabel.color = Color.gray;
		canPlay = false;
	}
	
	public virtual void OpenMovie() {
		if (!canPlay) 
			return;
		MainStory.backToLobby = true;
		switch(index)
		{
			case 0:
				Application.LoadLevelAsync("Story_0BeforeTitle");
				break;
			case 1:
				Application.LoadLevelAsync("Story_1BeforePartOne"); 
				break;
			case 2:
				Application.LoadLevelAsync("Story_2BeforePartTwo");
				break;
			case 3:
				Application.LoadLevelAsync("Story_3BeforePartThree");
				break;
			case 4:
				Application.LoadLevelAsync("Story_4EndStoryTitle");
				break;
			default:
				break;
		}
	}
}
