/*
 * Makes a clickable marker that faces a control object's transform and, when clicked, toggles a
 * selected state, raises EventClickedHandler with the object's name and reports the touch through
 * SendMessageMgr. OnPointerClick, OnMouseUp and the raycast helpers DesktopInput and MobileInput
 * all lead to ExecClickhandler, which lets one click through per frame. Selecting plays a Press
 * animator trigger or, with no Animator, a looping up-and-down iTween; ResetSpot undoes either and
 * clears the selected state.
 */
using UnityEngine;
using Pelrovel;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent (typeof(BoxCollider))]
public class SpotObj : MonoBehaviour,IPointerClickHandler{
    /// <summary>
    /// 標籤Tag Click 觸發
    /// </summary>
    public event EventChanged EventClickedHandler;
    public Transform target;
	private Animator anim;
	private bool isClicked;
	private bool isVisible = true;
	private RaycastHit hit;
	private Ray ray;
	private DragMouseOrbit dragMouse;
	public bool isFaceCamera = true;
	public iTween.EaseType tweenType = iTween.EaseType.easeInBack;
    public SpotsStruct spotInfo;

	void Start () {
		anim = GetComponent<Animator>();
	 	// Both values come from MainViewController.Instance, so it and its defaultControl must
	 	// exist before this Start runs.
	 	target = MainViewController.Instance.defaultControl.transform;
		dragMouse = MainViewController.Instance.dragCamera;
    }
	
	public bool IsClicked {
		get {
			return isClicked;
		}
	}

	void Update(){
		// With no target assigned, the spot keeps its current facing.
		if(isFaceCamera && target)
			transform.LookAt(target, Vector3.up);
	}
	
	void checkTouch(Vector3 pos){
		Vector3 wp = Camera.main.ScreenToWorldPoint(pos);
		Vector2 touchPos = new Vector2(wp.x, wp.y);
		Ray ray = Camera.main.ScreenPointToRay (pos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit)){
		}
	}

    private int clickedFrame = -1;

    /// <summary>
    /// OnPointerClick and OnMouseUp can both report the same click; it counts once a frame.
    /// </summary>
    private void ExecClickhandler() {
        // Comparing frame numbers drops a second report of the same click, so the toggle in
        // ClickedHandler cannot flip twice in one frame and cancel itself.
        if (clickedFrame == Time.frameCount) {
            return;
        }
        clickedFrame = Time.frameCount;
        if (EventClickedHandler != null) {
            EventClickedHandler(this.gameObject, new CommonEventArgs(CommonEventArgs.PelrovelEvent.SelectedSpot, this.gameObject.name));
        }
        ClickedHandler();
    }

    void DesktopInput(){
		float mx = Input.GetAxis("Mouse X");
		float my = Input.GetAxis("Mouse Y");
		// Zero mouse movement on release separates a click from the end of a drag.
		if(mx == 0 && my == 0 && Input.GetMouseButtonUp(0)){
			Debuger.Log("Input.GetTouch(0).position:"+Input.mousePosition);
			Vector3 mouseP = Input.mousePosition;
			Ray rayM = Camera.main.ScreenPointToRay (mouseP);
			RaycastHit hit;
			Vector2 touchPos2 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit2 = Physics2D.Raycast(touchPos2, Vector2.zero);
			
			if(hit2.transform!=null && (EventSystem.current.IsPointerOverGameObject()==false))print("Target Position: " + hit2.collider.gameObject.tag);
			
			// Any collider tagged Spot under the cursor counts, with no ray length limit.
			if (Physics.Raycast(rayM, out hit, Mathf.Infinity) && hit.collider.tag == "Spot"){
                ExecClickhandler();
			}
		}
	}

	void MobileInput(){
		// The same check for a single finger lifting, with the ray limited to 2000 units.
		if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended){			
			Vector3 wp =  Input.GetTouch(0).position;
			Ray ray = Camera.main.ScreenPointToRay (wp);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 2000) && hit.collider.tag == "Spot"){
                ExecClickhandler();
			}
		}
	}
    public void OnPointerClick(PointerEventData eventData) {
        ExecClickhandler();
    }

    void OnMouseUp() {
        float mx = Input.GetAxis("Mouse X");
        float my = Input.GetAxis("Mouse Y");
        if (mx == 0 && my == 0) {
            ExecClickhandler();
        }
    }
	void OnMouseEnter(){
	}

	void OnMouseExit(){
	}

	void ClickedHandler(){
		// Each accepted click flips the state; the touch is reported either way, but only
		// selecting starts the focus effect.
		isClicked = !isClicked;
		if(isClicked){
			Debuger.Log("ClickedHandler Press");
			FocusSpot();
		}else{
			Debuger.Log("ClickedHandler Normal");
		}	
        Debuger.Log("ClickedHandler name:" + this.gameObject.name);
        SendMessageMgr.Instance.SendTouchedSpot(this.gameObject.name);
	}

	void FocusSpot(){
		if(anim){
			anim.SetTrigger("Press");
			Debuger.Log("Tag Button Play: Press");
		}else{
			// Without an Animator, the spot moves 0.3 along its local Y over half a second and
			// back, repeating until stopped.
			iTween.MoveBy(this.gameObject, 
				iTween.Hash(
					"y", 0.3,
					"looptype", iTween.LoopType.pingPong,
					"time", 0.5f,
					"easetype", iTween.EaseType.easeOutCirc,
					"space", Space.Self 
			)
			);
		}
	}
	
	public void ResetSpot(){
        Debuger.Log("ResetSpot:"+this.gameObject.name);
        isClicked = false;
		if(anim){	
			anim.SetTrigger("Normal");
		}else{
            // Stopping the loop first, then moving to the local y stored in spotInfo, returns the
            // spot to its rest height.
            iTween.Stop(this.gameObject);
            iTween.MoveTo(this.gameObject,
                iTween.Hash(
                    "y", this.spotInfo.position.y,
                    "islocal", true
            ));
		}
	}
	 
	
}
