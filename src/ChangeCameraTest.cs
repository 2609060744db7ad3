using UnityEngine;

public class ChangeCameraTest : MonoBehaviour {

    public GameObject rootCamera;

	// Use this for initialization
	void Start () {

        GameObject go = (GameObject)Instantiate(Resources.Load("DFL_HM-6300"), new Vector3(0, 0, 0), Quaternion.identity);
        go.transform.SetParent(transform);
        Camera[] cameraList = go.GetComponentsInChildren<Camera>();

        print("GO:" + cameraList[0].name);
        


    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
