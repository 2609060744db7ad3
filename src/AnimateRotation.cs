/*
 * While rotationSwitch is on, FixedUpdate starts one IncreaseSpeed coroutine at a time. Each run
 * turns the object a little every frame about the chosen axis, in the chosen space, while easing
 * speed toward speed_max. When the run's timer reaches 1 the flag clears, and the next FixedUpdate
 * starts another run. Reset restores the rotation captured in Start.
 */
using UnityEngine;
using System.Collections;

public class AnimateRotation : MonoBehaviour {

    [SerializeField]
    private bool _isRotationSwitch = false;
    public bool rotationSwitch
    {
        get { return _isRotationSwitch; }
        set { _isRotationSwitch = value; }
    }
    [SerializeField]
    private RotatoinDirect _rotationDirect = RotatoinDirect.Y;
    public RotatoinDirect rotationDirect
    {
        get { return _rotationDirect; }
        set { _rotationDirect = value; }
    }
    public enum RotatoinDirect
    {
        X,
        Y,
        Z
    }
    void OnValidate()
    {
        rotationSwitch = _isRotationSwitch;
        if (rotationDirect != _rotationDirect)
        {
            
            rotationDirect = _rotationDirect;
            Reset();
        }
        Debuger.Log("OnValidate:"+_isRotationSwitch,gameObject);
    }

    Quaternion initRotation;
    /// <summary>
    /// Degrees turned per frame. It starts at 1 and keeps its value between coroutine runs, so
    /// later runs begin near speed_max.
    /// </summary>
    float speed=1;
    [Range(0.2f,3)]
    public float speed_max = 0.5f;
    [Range(0.5f,4)]
    public float speed_increaseSpeed = 0.5f;

	public Space space = Space.Self;

    // Use this for initialization
    void Start () {
        initRotation = gameObject.transform.rotation;

    }

    void Reset()
    {
		print("Reset");
        transform.rotation = initRotation;
    }
	
	bool isIncreasing;

    // Deactivating the object stops the running coroutine, so the next may start.
    void OnDisable()
    {
        isIncreasing = false;
    }

	void FixedUpdate () {
        if (_isRotationSwitch && !isIncreasing)
        {
            // One coroutine at a time: the next starts once the running one has ended.
            isIncreasing = true;
            StartCoroutine(this.IncreaseSpeed());
        }
    }
    IEnumerator IncreaseSpeed()
    {
		//--- vec3 ---//
        Vector3 vec = Vector3.zero;

        switch (rotationDirect)
        {
            case RotatoinDirect.X:
            vec = new Vector3(1,0,0);
            break;
            case RotatoinDirect.Y:
			vec=new Vector3(0,1,0);
			break;
            case RotatoinDirect.Z:
            vec = new Vector3(0, 0, 1);
            break;
        }



        float t = 0f;
        while (t < 1f)
        {
            // Lerps from the current speed by t: with speed 1, speed_max 0.5 and t 0.5 the result
            // is 0.75.
            speed = Mathf.Lerp(speed, speed_max, t);

			Vector3 vecSpeed=vec*speed;
			transform.Rotate(vecSpeed,space);
            yield return null;
            // t grows by deltaTime times speed_increaseSpeed, so at 0.5 a run lasts about two
            // seconds.
            t += Time.deltaTime*speed_increaseSpeed;
        }
        isIncreasing = false;
    }

}
