/*
 * Serializable data for one entry: display and trigger names, icon, click event and two enum
 * states.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ClipItem {
	public string disPlayName;
	public string triggerName;
	public Sprite icon;
	public Button.ButtonClickedEvent thingToDo;
	public ActiveEnum activeStatus;
	public ActiveEnum clipType;
}
