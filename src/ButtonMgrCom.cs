/*
 * Holds the shared enums and delegates used across the app, plus a set of UI button handlers. The
 * handlers save the current machine data to a JSON file, or load a JSON file and feed it to the
 * external message handler as if it had arrived from outside. Others switch the status page,
 * toggle game speed and toggle the debug info display.
 */
using SimpleJSON;
using SFB;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UI.Dialogs;
using Pelrovel;

#region Definition
public enum StatusEnum { Main, Animation, Feature }
public enum AnimateStatusEnum { Stop, Playing, Pause }
public enum AnimateControlType { Play, Stop, Pause }
/// <summary>
/// Each name goes out as the Command string through ToString in CommandData.Init, so renaming a
/// member changes the outgoing message.
/// </summary>
public enum SendActionEnum { UnityReady, SelectedFeatureTag, SetSpotInfo, AnimationComplete, PlayVideo, LoadModelStatus, PlayStopStatusChange }
public enum ActiveEnum { }
public enum AssetBundleDevice { iOS, android, osx64, win64, webgl }
public delegate void EventChanged(object sender, CommonEventArgs e);
public delegate void EventAnimateChanged(object sender, AnimateEventArgs e);
#endregion Definition

public class ButtonMgrCom : MonoBehaviour {

    bool _isFast;

	// Use this for initialization
	void Start () {
		
	}
    
	// Update is called once per frame
	void Update () {
		
	}

    public void LoadCurrentMachineData() {

        InitData saveData = MainViewController.Instance.getMainView.LoadCurrentMachineData();
        // A cancelled dialog yields an empty path; the data is still serialized, but no file is
        // written.
        string savePath = StandaloneFileBrowser.SaveFilePanel("Save Title", "", "initData_New", "json");
        // Wraps the data under the command name InitData, the same name RcvExtenalMessage
        // dispatches on.
        CommondRoot<InitData> commandData = new CommondRoot<InitData>();
        commandData.Command = "InitData";
        commandData.Data = saveData;

        string data = JsonUtility.ToJson(commandData);
        if (!string.IsNullOrEmpty(savePath))
            File.WriteAllText(savePath, data);
    }


    public void InputTestJsonData(string jsonName) {

        
        Common.NoticeWarning("Just Unity Editor Test");
    }

    public void BrowserJsonFile() {
        var extensions = new[] {
            new ExtensionFilter("Json", "json"),
            new ExtensionFilter("All Files", "*"),
        };
        var paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions, false);
        if (paths.Length > 0)
            StartCoroutine(LoadResourceTextfile("file://" + paths[0]));
        Common.NoticeWarning("Just Unity Editor Test");
    }

    private IEnumerator LoadResourceTextfile(string url) {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null) {
            string jsonData = www.text;
            // Routes the file text through the same entry point used for external messages, so the
            // file must have the Command and Data shape.
            GameObject.Find("Communication").GetComponent<RcvExtenalMessage>().ReceiveExternalMethod(jsonData);
        } else {
            Debug.LogWarning("ERROR: " + www.error);
        }
    }

    public void ChangeStatus(int page) {

        StatusEnum targetStatus = StatusEnum.Main;

        // Pages 0, 1 and 2 map to Main, Animation and Feature; any other value, such as 5, falls
        // back to Main.
        switch (page) {
            case 0:
                targetStatus = StatusEnum.Main;
                break;
            case 1:
                targetStatus = StatusEnum.Animation;
                break;
            case 2:
                targetStatus = StatusEnum.Feature;
                break;
            default:
                targetStatus = StatusEnum.Main;
                break;
        }

        Common.MainVC.ChangeStatus(targetStatus);
    }
    
    public void SpeedSwitch(Text text) {
        // The label names the mode the next press selects: since _isFast starts false, the first
        // press sets timeScale to 3 and shows "NORMAL SPEED".
        if (_isFast) {
            Time.timeScale = 1.0f;
            text.text = "FAST";
            _isFast = false;
        } else {
            _isFast = true;
            Time.timeScale = 3.0f;
            text.text ="NORMAL SPEED";
        }
    }

    public void SwitchDebug() {
        MainViewController.Instance.SwitchDebugInfo();
    }
}
