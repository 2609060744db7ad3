/*
 * Pinch zoom that moves this transform along the line to target by how much the gap between the
 * first two touches changed since the previous frame.
 */
using UnityEngine;

public class CameraScale : MonoBehaviour {
    
    public Transform target;
    float lastDistance;
    bool sw;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount >= 2)
        {
            float t = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            float d = t - lastDistance;
            lastDistance = t;
            // Skips the first frame of a pinch, whose lastDistance is stale; after that, a gap
            // that grows by 20 px moves the transform 20 × deltaTime / 2 units closer.
            if (sw)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, d * Time.deltaTime /2.0f);
            }
            sw = true;
        }
        else sw = false;
    }
}
