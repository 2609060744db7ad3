/*
 * Moves the object forward at ProduceObject's shared WalkSpeed while easing its heading toward
 * waypoint Rotation[point]. Touching a trigger tagged "Rotation" advances point, and reaching
 * pointEnd destroys the object.
 */
using UnityEngine;

public class ArrowWalk : MonoBehaviour {
	public Transform[] Rotation;
	public int point;
	public int pointEnd;
	public float RotationSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	if(point<pointEnd)
		{
			transform.Translate(0,0,ProduceObject.WalkSpeed*Time.deltaTime);
			Vector3 relativePos = new Vector3(Rotation[point].position.x-transform.position.x,Rotation[point].position.y-transform.position.y,Rotation[point].position.z-transform.position.z); //決定物體由目前角度慢慢轉向目標角度 
			Quaternion rotation = Quaternion.LookRotation(relativePos);  //實現轉向 
			// Slerp by a small per-frame fraction turns the object gradually instead of snapping
			// to the target.
			transform.rotation = Quaternion.Slerp(transform.rotation,rotation,Time.deltaTime*RotationSpeed);  
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	void OnTriggerEnter(Collider MyPlayer) {
		if(MyPlayer.tag=="Rotation")
		{
			point+=1;
		}
	}
}
