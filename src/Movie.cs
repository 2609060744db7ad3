using UnityEngine;
using System.Collections;
using System.IO;

public class Movie : MonoBehaviour {
	public bool moviePlay;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Reading material gives this renderer its own material instance, and the colour is forced
		// to white every frame.
		GetComponent<Renderer>().material.color=Color.white;
		if(moviePlay==true)
		{
		}
	}
	IEnumerator StartVideo()
	{
		WWW www = new WWW("file:///" + Path.Combine(Application.streamingAssetsPath, "movie.ogg"));
		yield return www;
	}
}
