/*
 * Passes a float on to the value of the Slider it references, so that reference has to be assigned
 * before SetValue is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderComponent : MonoBehaviour {
	public Slider slider;

	public void SetValue(float value) {
		slider.value = value;
	}
}
