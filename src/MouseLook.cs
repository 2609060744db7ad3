/*
 * Pans the main camera while the left mouse button is held, and puts it back at its start position
 * while the right button is held.
 */
using UnityEngine;
[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	private Vector3 ResetCamera;
	private Vector3 Origin;
	private Vector3 Diference;
	private bool Drag=false;
	private float rotationY = 0F;
	// Use this for initialization
	void Start () {
		ResetCamera = Camera.main.transform.position;
	}
	
	void LateUpdate () {
		if(Input.GetMouseButton(0))
		{
			Diference = Camera.main.ScreenToWorldPoint(Input.mousePosition)-Camera.main.transform.position;
			if(Drag==false)
			{
				Drag=true;
				Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
		}
		else
		{
			Drag=false;
		}
		if(Drag==true)
		{
			// Origin is fixed at the press, so subtracting the cursor's current offset from the
			// camera drags the view along with the cursor.
			Camera.main.transform.position = Origin - Diference;
		}
		if(Input.GetMouseButton(1))
		{
			Camera.main.transform.position = ResetCamera;
		}
	}
}
