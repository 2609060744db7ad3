/*
 * Entry point for commands that arrive as JSON text with a Command name and a Data object.
 * ReceiveExternalMethod parses the text, maps the name onto RctCommand and dispatches each case to
 * ConfigureManager, MainViewController or AnimateController. The remaining public methods each
 * take a raw string argument and forward it to MainViewController. Commands that need a parameter
 * check for its key first and return early with a warning when it is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;
using Pelrovel;

public class RcvExtenalMessage : MonoBehaviour {

    // JSON
    enum RctCommand { InitData, LanguageSet, PrintScreen, AnimateControl, PlayClip, ChangeStatus, SwitchModeShowFeature, PlayVideo, ExitView };

    // Use this for initialization
    void Start() {
        Debuger.Log("RcvExtenalMessage Start", this.gameObject);
        
    }

    public void ReceiveExternalMethod(string jsonString) {
        // MiniJSON yields nested dictionaries, and Data is then re-serialized to text so
        // JsonUtility can fill the typed InitData and LanguageSetData classes.
        Dictionary<string, object> rootList = Json.Deserialize(jsonString) as Dictionary<string, object>;
        string commandStr = rootList["Command"] as string;
        Dictionary<string, object> dataSet = rootList["Data"] as Dictionary<string, object>;
        DebugConsole.Log(jsonString);
        string dataStr = Json.Serialize(dataSet);

        // Enum.IsDefined matches the exact, case-sensitive name, so "InitData" matches but
        // "initdata" does not. An unknown name becomes -1, which no case matches, so it reaches
        // default.
        RctCommand command = Enum.IsDefined(typeof(RctCommand), commandStr) ? (RctCommand)Enum.Parse(typeof(RctCommand), commandStr) : (RctCommand)(-1);
        switch (command) {
            case RctCommand.InitData:

                Common.DebugSetNotification("Rcv [" + commandStr + "]", UI.Dialogs.eIconType.None);

                // The whole reconfiguration then runs inside ConfigureManager's initData setter.
                InitData jsonInitData = JsonUtility.FromJson<InitData>(dataStr);
                ConfigureManager.Instance.initData = jsonInitData;
                break;

            case RctCommand.LanguageSet:

                Common.DebugSetNotification("Rcv [" + commandStr + "]", UI.Dialogs.eIconType.None);
                
                LanguageSetData languageSetData = JsonUtility.FromJson<LanguageSetData>(dataStr);
                ConfigureManager.Instance.LangChange(languageSetData);
                break;

            case RctCommand.PrintScreen:
                // The key check guards the cast below, which still throws if the value is not a
                // string.
                if (!dataSet.ContainsKey("file_name")) {
                    Debug.LogWarning("請檢查Command 和參數名稱是否正確！Commond:" + commandStr);
                    // Returning here also skips the closing log line.
                    return;
                }
                string pFileName = (string)dataSet["file_name"];
                Common.DebugSetNotification("Rcv [" + commandStr + "] pars:" + pFileName, UI.Dialogs.eIconType.None);
                PrintScreen(pFileName);
                break;

            case RctCommand.AnimateControl:
                if (!dataSet.ContainsKey("action")) {
                    Debug.LogWarning("請檢查Command 和參數名稱是否正確！Commond:" + commandStr);
                    return;
                }
                string currentAction = (string)dataSet["action"];
                Common.DebugSetNotification("Rcv [" + commandStr + "] pars:" + currentAction, UI.Dialogs.eIconType.None);
                AnimateControl(currentAction);
                break;

            case RctCommand.PlayClip:
                if (!dataSet.ContainsKey("triggerName")) {
                    Debug.LogWarning("請檢查Command 和參數名稱是否正確！Commond:" + commandStr);
                    return;
                }
                string triggerName = (string)dataSet["triggerName"];
                Common.DebugSetNotification("Rcv [" + commandStr + "] pars:" + triggerName, UI.Dialogs.eIconType.None);
                // The comparison ignores case: "idle" or "OpenShell" return to Main, and any other
                // trigger switches to Animation before the clip starts.
                if (triggerName.ToUpper() == "IDLE" || triggerName.ToUpper() == "OPENSHELL") {
                    MainViewController.Instance.ChangeStatus(StatusEnum.Main);
                } else {
                    MainViewController.Instance.ChangeStatus(StatusEnum.Animation);
                }
                AnimateController.Instance.PlayAnimate(triggerName);

                break;
            case RctCommand.ChangeStatus:
                if (!dataSet.ContainsKey("status")) {
                    Debug.LogWarning("請檢查Command 和參數名稱是否正確！Commond:" + commandStr);
                    return;
                }
                string newStatus = (string)dataSet["status"];
                Common.DebugSetNotification("Rcv [" + commandStr + "] pars:" + newStatus, UI.Dialogs.eIconType.None);
                ChangeStatus(newStatus);
                break;

            case RctCommand.SwitchModeShowFeature:
                // Takes no parameters and shows none of the debug notifications the other cases
                // show.
                SwitchModeShowFeature();
                break;
            case RctCommand.PlayVideo:
                if (!dataSet.ContainsKey("path")) {
                    Debug.LogWarning("請檢查Command 和參數名稱是否正確！Commond:" + commandStr);
                    return;
                }
                string fullPath = (string)dataSet["path"];
                Common.DebugSetNotification("Rcv [" +commandStr + "] pars:" + fullPath, UI.Dialogs.eIconType.None);
                PlayVideo(fullPath);
                break;
            case RctCommand.ExitView:
                Common.DebugSetNotification("Rcv [" + commandStr + "]", UI.Dialogs.eIconType.None);
                // The status returns to Main before the model is destroyed.
                Common.MainVC.ChangeStatus(StatusEnum.Main);
                MainViewController.Instance.getMainView.RealDestroyModel();
                break;
            default:
                Common.DebugSetNotification("Command:[" + commandStr + "] No handler!!!", UI.Dialogs.eIconType.Warning);
                break;
        }
        Debuger.Log("ReceiveExternalMethod");
    }

    void ChangeStatus(string page) {

        StatusEnum targetStatus = CoverPageStatus(page); 
        
        Common.MainVC.ChangeStatus(targetStatus);
    }

    public void AnimateControl(string cmd) {
        // Only lowercase "play" starts playback; "stop", "pause" and any unknown value all call
        // PlayStopControl(false).
        switch (cmd) {
            case "play":
                MainViewController.Instance.getMainView.PlayStopControl(true);
                break;
            case "stop":
                MainViewController.Instance.getMainView.PlayStopControl(false);
                break;
            case "pause":
                MainViewController.Instance.getMainView.PlayStopControl(false);
                break;
            default:
                MainViewController.Instance.getMainView.PlayStopControl(false);
                break;
        }
    }

    public void SwitchModeShowFeature() {
        MainViewController.Instance.SwitchModeShowFeature();
    }

    private void PlayVideo(string path) {
        // Plays the movie full screen on a black background, with full controls and no scaling.
        Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.None);
    }

    public void SwitchDebug(string message) {
        MainViewController.Instance.SwitchDebugInfo();
        // Besides toggling the debug display, this always turns logging on; the message argument
        // is not read.
        Debuger.EnableLog = true;
    }

    public string PrintScreen(string fileName) {
        // Returns whatever path MainViewController reports and also shows it as a debug
        // notification.
        string result = MainViewController.Instance.PrintScreen(fileName);
        Common.DebugSetNotification("PrintScreen Done Path:" + result, UI.Dialogs.eIconType.None);
        
        return result;
    }

    public void SetInteractive(string sw) {
        // Only the exact string "0" disables camera dragging; any other value enables it.
        if (sw == "0") {
            MainViewController.Instance.SetDragCamera(false);
        } else {
            MainViewController.Instance.SetDragCamera(true);
        }
    }

    public void SetToonShader(string sw) {
        // Same rule: "0" turns the toon shader off, and any other value turns it on.
        if (sw == "0" ) {
            MainViewController.Instance.getMainView.isUseToonShader = false;
        } else {
            MainViewController.Instance.getMainView.isUseToonShader = true;
        }
    }

    public void SetQuality() {
        MainViewController.Instance.SetQuality();
    }
	
  
    // 將State中的字串，轉換成實際的枚舉
    private StatusEnum CoverPageStatus(string statusName) {
        StatusEnum stateType = StatusEnum.Main;
        // Case-sensitive, so an unknown or differently cased name such as "feature" falls back to
        // Main.
        switch (statusName) {
            case "Main":
                stateType = StatusEnum.Main;
                break;
            case "Animation":
                stateType = StatusEnum.Animation;
                break;
            case "Feature":
                stateType = StatusEnum.Feature;
                break;
            default:
                stateType = StatusEnum.Main;
                break;
        }
        return stateType;
    }
}
