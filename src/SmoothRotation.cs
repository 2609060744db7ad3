/*
 * Turns the object about the world Y axis, either at a steady automatic rate or from horizontal
 * mouse drags. The MouseMoved event records the drag direction, Rigid turns it into a speed that
 * ramps up while dragging and eases out after release, and Update clears the drag flag once the
 * button is up.
 */
using UnityEngine;

public class SmoothRotation : MonoBehaviour
{
	private bool onDrag;
	private float tempSpeed;
	public float speed = 6f;
	public int autoRotationSpeed = 5;
	public float axisX;
	private float axisY;
	[SerializeField]
	private bool _useInteractive;
	[SerializeField]
	private bool _autoRotation;

	public bool useInteractive {
		get {
			return _useInteractive;
		}
		set {
			// Clearing both axes on toggle keeps an old drag direction from carrying into the new
			// mode.
			axisX = 0;
			axisY = 0;
			_useInteractive = value;
		}
	}

	public bool autoRotation {
		get {
			return _autoRotation;
		}
		set {
			Debuger.Log ("SmoothRotation Set autoRotation:" + value);
			_autoRotation = value;
		}
	}

	private Transform hitTransfrom;
	private Vector3 v3Rotate=Vector3.zero;
	private float min=-50,max=50;
	private float rotateSpeed=45;
	
	void Start()
	{
		transform.localEulerAngles = v3Rotate;
	}

	void OnEnable()
	{
		Behaviour.MouseMoved += OnMouseMoved;
	}

	void OnDisable()
	{
		Behaviour.MouseMoved -= OnMouseMoved;
	}

	/// <summary>A drag sets the turn; Rigid ramps it up and eases it out.</summary>
	void OnMouseMoved(float xmovement, float ymovement)
	{
		onDrag = true;
		axisX = -Input.GetAxis("Mouse X");
	}

	float Rigid()
	{		
		if (onDrag) {
			if (tempSpeed < speed) {
				// Speed ramps up five times faster than it falls: with speed 6 at 60 fps it gains
				// 0.5 a frame and loses 0.1.
				tempSpeed += (speed) * Time.deltaTime * 5;
			} else {
				tempSpeed = speed;
			}
		} else {
			if (tempSpeed > 0) {
				tempSpeed -= (speed) * Time.deltaTime;
			} else {
				tempSpeed = 0;
			}
		}
		return tempSpeed;
	}

	void Update()
	{
		// Automatic turning pauses while the left button is held or a drag is active.
		if (autoRotation && !Input.GetMouseButton(0) && !onDrag) {
			transform.Rotate(0, autoRotationSpeed * Time.deltaTime, 0, Space.World);
		}

		if (useInteractive) {
			transform.Rotate(new Vector3(0, axisX, 0) * Rigid(), Space.World);
		}

		if (!Input.GetMouseButton (0)) {
			onDrag = false;
		}
	}
}
