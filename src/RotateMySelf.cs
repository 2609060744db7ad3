using UnityEngine;

public class RotateMySelf : MonoBehaviour {
	public float X;
	public float Y;
	public float RotateSpeed=360;
	public float Z=1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The axis weights scale RotateSpeed in degrees per second. The defaults give 360 degrees
		// per second about Z.
		float xDegrees = X * Time.deltaTime*RotateSpeed;
		float yDegrees = Y * Time.deltaTime*RotateSpeed;
		float zDegrees = Z * Time.deltaTime*RotateSpeed;
		transform.Rotate(xDegrees, yDegrees, zDegrees);
	}
}
