/*
 * Lets sliders edit the local position and uniform scale of a displayed object for a selected
 * spot, then reset or store those values. Assigning selectedSpot clears displayObj, and assigning
 * displayObj loads the spot's stored values into the sliders. Slider listeners then copy each
 * slider's value onto the object's transform. Saving rounds the values to three decimals and sends
 * the spot externally.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelrovel;

public class SpotPositionController : MonoBehaviour {
	private SpotsStruct _selectedSpot;
	private GameObject _displayObj;

	public Text idText;
	public SliderComponent posX;
	public SliderComponent posY;
	public SliderComponent posZ;
	public SliderComponent scale;

	public SpotsStruct selectedSpot {
		get {
			return _selectedSpot;
		}
		set {
			idText.text = value.id;
			_selectedSpot = value;
			// Assigning through the property rather than the field also loads the new spot's
			// values into the sliders.
			displayObj = null;
		}
	}

	[HideInInspector]
	public GameObject displayObj {
		get {
			return _displayObj;
		}
		set {
			_displayObj = value;
			posX.SetValue (_selectedSpot.position.x);
			posY.SetValue (_selectedSpot.position.y);
			posZ.SetValue (_selectedSpot.position.z);
			// Only scaleSize.x is shown because the scale slider drives all three axes equally.
			scale.SetValue (_selectedSpot.scaleSize.x);
		}
	}
		

	// Use this for initialization
	void Start () {
		// The float argument is ignored, and each handler rereads slider.value itself.
		posX.slider.onValueChanged.AddListener ((float a) => {
			SliderXChangeValue();
		});
		posY.slider.onValueChanged.AddListener ((float a) => {
			SliderYChangeValue();
		});
		posZ.slider.onValueChanged.AddListener ((float a) => {
			SliderZChangeValue();
		});
		scale.slider.onValueChanged.AddListener ((float a) => {
			SliderScaleChangeValue();
		});
		// Positions span -4 to 4 and scale spans 0.1 to 1.
		posX.slider.minValue = -4;
		posX.slider.maxValue = 4;
		posY.slider.minValue = -4;
		posY.slider.maxValue = 4;
		posZ.slider.minValue = -4;
		posZ.slider.maxValue = 4;
		scale.slider.minValue = 0.1f;
		scale.slider.maxValue = 1;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void SliderXChangeValue() {
		// Unity's object-to-bool conversion skips the edit when no object is set or it has been
		// destroyed.
		if (displayObj) {
			Vector3 pos = displayObj.transform.localPosition;
			pos.x = posX.slider.value;
			displayObj.transform.localPosition = pos;
		}
	}

	void SliderYChangeValue() {
		if (displayObj) {
			Vector3 pos = displayObj.transform.localPosition;
			pos.y = posY.slider.value;
			displayObj.transform.localPosition = pos;
		}
	}

	void SliderZChangeValue() {
		if (displayObj) {
			Vector3 pos = displayObj.transform.localPosition;
			pos.z = posZ.slider.value;
			displayObj.transform.localPosition = pos;
		}
	}

	void SliderScaleChangeValue() {
		if (displayObj) {
			displayObj.transform.localScale = new Vector3 (scale.slider.value,scale.slider.value,scale.slider.value);

		}
	}

	public void ResetSpotValue() {
		if (displayObj) {
			// Tweens the object back to the stored spot values over 0.3 seconds, then resets the
			// sliders to match.
			iTween.MoveTo (displayObj, iTween.Hash ("position", selectedSpot.position, "islocal", true, "easeType", "easeOutBack", "time", 0.3f));  
			iTween.ScaleTo (displayObj, iTween.Hash ("scale", selectedSpot.scaleSize, "easeType", "easeOutBack", "time", 0.3f));
			posX.SetValue (selectedSpot.position.x);
			posY.SetValue (selectedSpot.position.y);
			posZ.SetValue (selectedSpot.position.z);
			scale.SetValue (selectedSpot.scaleSize.x);
		}
	}
	public void SaveSpotValue() {
		if (displayObj) {
			// Reads the transform rather than the sliders, then rounds each value; for example,
			// 1.23456 becomes 1.235.
			_selectedSpot.position = displayObj.transform.localPosition;
			_selectedSpot.scaleSize = displayObj.transform.localScale;
			_selectedSpot.position.x = Round (_selectedSpot.position.x,3);
			_selectedSpot.position.y = Round (_selectedSpot.position.y,3);
			_selectedSpot.position.z = Round (_selectedSpot.position.z,3);
			_selectedSpot.scaleSize = new Vector3(Round(_selectedSpot.scaleSize.x,3),Round(_selectedSpot.scaleSize.y,3),Round(_selectedSpot.scaleSize.z,3));
		}
		// Sent even when there is no display object, in which case it carries the spot unchanged.
		SendMessageMgr.Instance.SendToExternalSetSpotInfo (_selectedSpot);
	}

	public static float Round(float value, int digits)
	{
		// With digits 3, mult is 1000, so 0.12345 times 1000 is 123.45, which rounds to 123 and
		// returns 0.123.
		float mult = Mathf.Pow(10.0f, digits);
		return Mathf.Round(value * mult) / mult;
	}
}
