using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to one button's UI parts, assigned in the Inspector.
/// </summary>
public class SampleButton : MonoBehaviour {
	public Button button;
	public Text nameLabel;
	public Image icon;
	public Text typeLabel;
	public Text rarityLabel;
	public GameObject championIcon;
	 
}
