using UnityEngine;

/// <summary>
/// Orbit camera: while the mouse is held a drag turns the camera round target, the vertical angle
/// kept within the y limits; the wheel zooms within the distance limits; the offsets shift the view.
/// </summary>
public class DragMouseOrbit : MonoBehaviour
{
	public Transform	target;
	public float		distance			=	5.0f;
	public float		distanceMin			=	1f;
	public float		distanceMax			=	10f;
	public float		xSpeed				=	1f;
	public float		ySpeed				=	1f;
	public float		yMinLimit			=	-20f;
	public float		yMaxLimit			=	80f;
	public float		rotationXAxis;
	public float		rotationYAxis;
	public float		cameraOffsetX;
	public float		cameraOffsetY;
	public Vector2		initRotationAxis;
	// set to go back to initRotationAxis on the next frame
	public bool			resetting;

	void LateUpdate()
	{
		if (!target)
			return;
		if (resetting)
		{
			rotationXAxis	=	initRotationAxis.x;
			rotationYAxis	=	initRotationAxis.y;
			resetting		=	false;
		}
		if (Input.GetMouseButton(0))
		{
			rotationYAxis	+=	Input.GetAxis("Mouse X") * xSpeed;
			rotationXAxis	-=	Input.GetAxis("Mouse Y") * ySpeed;
		}
		rotationXAxis		=	Mathf.Clamp(rotationXAxis, yMinLimit, yMaxLimit);
		distance			=	Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);

		Quaternion rotation	=	Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
		transform.rotation	=	rotation;
		transform.position	=	rotation * new Vector3(cameraOffsetX, cameraOffsetY, -distance) + target.position;
	}
}
