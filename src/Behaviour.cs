/*
 * Turns touch and left-mouse input into world-space positions each frame and raises the static
 * MouseMoved event whenever a pointer moves. Touches are handled first. Mouse input is read only
 * when no touch is present and a main camera exists, and it is reported as finger id 10 with
 * phases for button down, held and up.
 */
using UnityEngine;

public delegate void MouseMoved(float xmovement, float ymovement);

public class Behaviour : MonoBehaviour {
    /// <summary>
    /// Because the event is static, subscribers receive moves from every Behaviour instance in the
    /// scene.
    /// </summary>
    public static event MouseMoved MouseMoved;
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
        }

        if (Input.touchCount == 0)
        {
            if (Camera.main == null)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
            }
            // GetMouseButton is also true on the press frame, so that frame reports Began and then
            // Moved.
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
            }
        }
    }

    static void OnMouseMoved(float xmovement, float ymovement)
    {
        // The local copy means a subscriber removed between the null check and the call cannot
        // cause a null invocation.
        MouseMoved handler = MouseMoved;
        if (handler != null)
        {
            handler(xmovement, ymovement);
        }
    }

    void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        switch (touchPhase)
        {
            case TouchPhase.Began:
                
                break;

            case TouchPhase.Moved:
                
                // Passes the pointer's world x and y, not a change since the previous frame.
                OnMouseMoved(touchPosition.x, touchPosition.y);
                break;

            case TouchPhase.Ended:
                
                break;
        }
    }
}
