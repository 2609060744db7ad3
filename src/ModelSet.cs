using UnityEngine;

public class ModelSet : MonoBehaviour {
    public GameObject cameraObj;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
