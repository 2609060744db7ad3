/*
 * Turns the object about the camera's up axis from horizontal mouse drags, and keeps turning
 * afterwards with momentum that decays. When autoRotation is on and no drag is active, it also
 * spins slowly about world Y. OnMouseDrag marks each drag step as vertical or horizontal, and
 * Update applies the turn only while the last mark is horizontal. With two or more touches, all
 * drag handling is skipped.
 */
using UnityEngine;

public class RotationObject : MonoBehaviour {

    public bool autoRotation;

    private bool dragging = false;
    public float rotationSpeed = 10f;
    public float lerpSpeed = 1f;
    Vector3 speed = new Vector3();
    Vector3 avgSpeed = new Vector3();
    Vector3 targetSpeedX = new Vector3();

    bool isVertical;

    
    /// <summary>
    /// Pixels the cursor must move away from v3Pos before a drag step is classified.
    /// </summary>
    int threshold = 9;
    Vector3 v3Pos;
	// Use this for initialization
	void Start () {
	
	}

    public void StopSpeed()
    {
        speed = Vector3.zero;
    }

    void OnMouseDown()
    {

        
        dragging = true;
        v3Pos = Input.mousePosition;
    }
    void OnMouseUp()
    {
       
            dragging = false;

        
            

    }



	// Update is called once per frame
	void Update () {
        if (autoRotation && !dragging)
        {
            transform.Rotate(0, 25 * Time.deltaTime, 0, Space.World);
        }
       
        if (Input.touchCount < 2)
        {
           
            if (Input.GetMouseButton(0) && dragging)
            {
                speed = new Vector3(-Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);
                // Smoothed by a fraction of deltaTime*5, about 0.08 at 60 fps, so avgSpeed follows
                // the last few frames.
                avgSpeed = Vector3.Lerp(avgSpeed, speed, Time.deltaTime * 5.0f);
            }
            else
            {

                if (dragging)
                {
                    // If dragging is still set once the button is up, the smoothed speed becomes
                    // the momentum. This happens once, because dragging is cleared here.
                    speed = avgSpeed;
                    dragging = false;
                }
               
                var t = Time.deltaTime * lerpSpeed;
                // With lerpSpeed 1 at 60 fps, each frame removes about 1.7 percent of the
                // remaining speed.
                speed = Vector3.Lerp(speed, Vector3.zero, t);
               
             
            }
            if (!isVertical)
            {
                this.transform.Rotate(Camera.main.transform.up * speed.x * rotationSpeed, Space.World);
            }

        }
       
	}
    void OnMouseDrag()
    {


        Vector3 direction = Input.mousePosition - v3Pos;
        direction.Normalize();
        // A dot of 0.5 or more in magnitude means the move lies within 60 degrees of straight up
        // or straight down.
        float dot = Vector3.Dot(direction, Vector3.up);
     

        if (Vector3.Distance(v3Pos, Input.mousePosition) < threshold)   
            return;
       
        float xoff = Input.GetAxis("Mouse X");
        float yoff = Input.GetAxis("Mouse Y");
        if (Mathf.Abs(xoff) > Mathf.Abs(yoff))
        {
        }

        if (Mathf.Abs(xoff) < Mathf.Abs(yoff))
        {
        }

        if (dot >= 0.5)
        {
           
            isVertical = true;
        }

        else if (dot <= -0.5)
        {
            isVertical = true;
        }
        else
        {

            dot = Vector3.Dot(direction, Vector3.right);
            if (dot >= 0.5)
            {
                isVertical = false;
            }
            else
            {
                isVertical = false;
            }
        }
        v3Pos = Input.mousePosition;
    }
}
