/*
 * Spawns Product copies here and shares ProductWalkSpeed through the static WalkSpeed that
 * ArrowWalk reads.
 */
using UnityEngine;

public class ProduceObject : MonoBehaviour {
	public GameObject Product;
	public float ProduceSpeed;
	public float ProductWalkSpeed;
	public bool Off=true;
	public float ProduceTime;
	public static float WalkSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		WalkSpeed=ProductWalkSpeed;
		// Runs from 0 to 1 and back. With ProduceSpeed 2 and Time.time 1.5 it is 0.75, inside the
		// window where Off alternates, so a copy spawns every other frame.
		ProduceTime = Mathf.PingPong(Time.time, ProduceSpeed)/ProduceSpeed;
		if(ProduceTime>=0.5 && ProduceTime<1)
		{
			if(Off==true)
			{
				Instantiate(Product, transform.position, transform.rotation);
				Off=false;
			}
			else
			{
				Off=true;
			}
		}
	}
}
