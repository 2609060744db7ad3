using UnityEngine;

public class ModelCameraRoot : MonoBehaviour {
    [SerializeField]
    private Camera _modelCamera;
	// Use this for initialization
	void Start () {
        // Replaces any camera set in the inspector with the first Camera on this object or its
        // children.
        _modelCamera=GetComponentInChildren<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public Camera GetModelCamera
    {
        get
        {
            return _modelCamera;
        }
    }
}
