/*
 * Persistent singleton that holds the app's current StatusEnum and raises eventStatusChanged when
 * it changes. It also exposes the MainView's camera drag and feature mode. Start hides the debug
 * panel unless the bundle identifier matches one value, sets status to Main, then signals the
 * external side that it is ready. Update runs periodic garbage collection and debug-console
 * toggles. Other methods capture screenshots and toggle ambient occlusion.
 */
using System;
using UnityEngine;
using UI;
using uLHPPlugin;
using UI.Dialogs;

public class MainViewController : MonoBehaviour
{
    public Camera defaultControl;
    public Light defalutLight;
    public Camera modelCamera;    

    [SerializeField]
    private MainView mainView;
    public DragMouseOrbit dragCamera { get { return mainView.dragMouse; } }
    public StatusEnum _currentStatus;
    public StatusEnum CurrentStatus { get { return _currentStatus; } }

    public event EventChanged eventStatusChanged;
   
    private static MainViewController _instance;
    public static MainViewController Instance { get { return _instance; } }

    [SerializeField]
    private GameObject debug_Panel_Buttons;
    private bool isOpenDebugPanel;
    public uDialog_NotificationPanel NotificationPanel;

	//品質切換
	private bool isHeighQulity;

    public MainView getMainView { get { return mainView; } }

    void Awake()
    {
        // Keeps the device screen from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Debuger.Log("Application.bundleIdentifier:" + Application.bundleIdentifier);
        

        isOpenDebugPanel = false;
        debug_Panel_Buttons.SetActive(false);

        // The debug buttons are shown only for this one bundle identifier.
        if (Application.bundleIdentifier == "com.pelrovel.vinUnity")
        {
            isOpenDebugPanel = true;
            debug_Panel_Buttons.SetActive(true);
        }

		// Status is set before the ready signal, so the external side sees Main status once it is
		// told the app is ready.
		ChangeStatus(StatusEnum.Main);

        SendMessageMgr.Instance.SendToExternalReady();
    }    

    void Update()
    {
        // A full garbage collection runs on frames 50, 100, 150 and so on.
        if (Time.frameCount % 50 == 0)
        {
            GC.Collect();
        }

        if (Input.GetKeyDown("space"))
        {
            DebugConsole.IsOpen = !DebugConsole.IsOpen;
        }

        // With five or more fingers down, the console toggles only on the frame the first touch
        // begins, not on every frame the touches are held.
        if (Input.touchCount >= 5)
        {            
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                DebugConsole.IsOpen = !DebugConsole.IsOpen;
            }
        }
    }

    public void ChangeStatus(StatusEnum status)
    {
        // Repeating Main or Feature is refused with a warning and no event. Repeating any other
        // status still reassigns it and raises the event again.
        if (_currentStatus == status && (status == StatusEnum.Main || status == StatusEnum.Feature))
        {
            Common.DebugSetNotification("Your status no change. current:" + status.ToString(), eIconType.Warning);
            return;
        }

		Debuger.Log ("Change Status:" + status.ToString());
        _currentStatus = status;

        if (eventStatusChanged != null)
        {
            eventStatusChanged(this, new CommonEventArgs(CommonEventArgs.PelrovelEvent.StatusChange, status.ToString()));
        }
    }

    public void SwitchDebugInfo()
    {
        isOpenDebugPanel = !isOpenDebugPanel;
        debug_Panel_Buttons.SetActive(isOpenDebugPanel);

    }

    public bool SwitchModeShowFeature()
    {
        return mainView.SwitchModeShowFeature();
    }

    //print screen
    public string PrintScreen(string fileName)
    {        
        // The returned path joins persistentDataPath with the same file name passed to
        // CaptureScreenshot.
        string saveFilePath = System.IO.Path.Combine(Application.persistentDataPath, fileName);
        UnityEngine.Debug.Log("will save path:" + saveFilePath);
        
        Application.CaptureScreenshot(fileName);

        return saveFilePath;
    }

    private System.Collections.IEnumerator PrintLate(string fileName)
    {
        // Waiting for the end of the frame lets the capture include everything rendered in that
        // frame.
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot(fileName);
    }

    public void SetDragCamera(bool sw)
    {
        mainView.dragMouse.enabled = sw;
    }

	public void SetQuality()
	{
		// The flag starts false, so the first call enables the effect. The default camera must
		// carry a ScreenSpaceAmbientOcclusion component.
		isHeighQulity = !isHeighQulity;
		defaultControl.GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = isHeighQulity;
	}
}
