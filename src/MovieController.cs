/*
 * Keeps a static reference to the instance that last ran Awake. At Start it refreshes the playable
 * state of each listed movie entry, and it shows or hides the movie panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MovieController : MonoBehaviour {

	[NonSerialized] private static MovieController instance;
	
	public GameObject moviePanel;
	
	public List<MovieInfoScript> moviesList = new List<MovieInfoScript>();
	public static MovieController Instance() { return instance; }
	
	public virtual void Awake() {
		// This is set in Awake so that Instance() returns this object during other objects' Start.
		instance = this;
	}
	
	// Use this for initialization
	public virtual void Start () {
		this.SetupMovie();
	}
	
	// Update is called once per frame
	public virtual void Update () {
	}
	
	private void SetupMovie() {
		foreach (MovieInfoScript i in moviesList) {
			i.SetupMovie();
		}
	}
	
	public virtual void OpenMoviePanel() {
		moviePanel.SetActive(true);
	}
	
	public virtual void CloseMoviePanel() {
		moviePanel.SetActive(false);
	}
}
