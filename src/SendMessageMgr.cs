/*
 * Persistent singleton that sends JSON commands out of Unity. Each public method builds a
 * CommandData subclass with an action name and a parameter dictionary, serializes it, and passes
 * the text to a static getUnityMessage method on an Android Java class, then logs it. Animation
 * completion is forwarded automatically through a handler subscribed in Start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the message to external(Android, iOS, other Unity) function. 
/// </summary>
public class SendMessageMgr : MonoBehaviour {
    // Plugin Message
    public enum LoadModelEnum { Loading, Complete, Failed };

    static SendMessageMgr _instance;

    public static SendMessageMgr Instance {
        get {
            return _instance;
        }
    }

    private static int _ex_callMethod(string parameter) {
        return 999;
    }

    /// <summary>
    /// Later duplicates are destroyed here before their Start can run, so only one subscription to
    /// the completion event is made.
    /// </summary>
    void Awake() {
        if (_instance != null && _instance != this) {
            DestroyImmediate(gameObject);
            return;
        } else {
            _instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start() {
        // A bare CommandData has no Command or Data keys yet, so this only logs an empty JSON
        // object.
        string jsonString = new CommandData().getJsonString();
        // Relies on AnimateController.Instance being set before this Start runs.
        AnimateController.Instance.eventAnimatePlayComplete += AnimateController_Instance_eventAnimatePlayComplete;

        Debuger.Log("SendMessageMgr Start:" + jsonString);
    }

    void Update() {
    }

    // 動畫播完後，送訊息出去
    private void AnimateController_Instance_eventAnimatePlayComplete(object sender, AnimateEventArgs e) {
        print("Send to outside Event:" + e.AnimateType.ToString());
        // Sent on every completion with Data null; the status type is only printed.
        SendToExternal(new ACT_Basic(SendActionEnum.AnimationComplete));
    }

    public void SendPlayVideo(string fullPath) {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["path"] = fullPath;
        ACT_Basic act = new ACT_Basic(SendActionEnum.PlayVideo, dict);
        SendToExternal(act.getJsonString());
    }

    public void SendTouchedSpot(string id) {
        string jsonStr = new ACT_TouchedFeatureSpot(id).getJsonString();
        SendToExternal(jsonStr);
    }

    public void SendToExternalReady() {
        string jsonStr = new ACT_UnityReady().getJsonString();
        SendToExternal(jsonStr);
    }

    public void SendToExternalSetSpotInfo(Pelrovel.SpotsStruct data) {
        SendToExternal(new ACT_SetSpotInfo(data));
    }

    /// <summary>
    /// load status and progress
    /// </summary>
    /// <param name="type"></param>
    /// <param name="progress"></param>
    public void LoadModelStatus(LoadModelEnum type, float progress) {
        Dictionary<string, object> loadModelStatus = new Dictionary<string, object>();
        // Status is the enum name, such as "Loading", and progress is the raw float; both go under
        // Data.
        loadModelStatus["status"] = type.ToString();
        loadModelStatus["progress"] = progress;

        string jsonStr = new ACT_Basic(SendActionEnum.LoadModelStatus, loadModelStatus).getJsonString();

        SendToExternal(jsonStr);
    }

    public void PlayStopStatusChange(string value) {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData["status"] = value;
        string jsonStr = new ACT_Basic(SendActionEnum.PlayStopStatusChange, sendData).getJsonString();
        SendToExternal(jsonStr);
    }

    /// <summary>
    /// A string argument still resolves to the string overload, since string is not a CommandData.
    /// </summary>
    void SendToExternal<T>(T data) where T : CommandData {
        string jsonStr = data.getJsonString();
        SendToExternal(jsonStr);
    }
    // 往外送
    void SendToExternal(string message) {
        // The using block disposes of the Java class reference once the static call returns.
        using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("pelrovel.com.dalbeto.three_d_unity.UnityActivity")) {
            if (androidJavaClass != null) {
                androidJavaClass.CallStatic("getUnityMessage", message);
            } else {
                Debug.Log("No Call Android Method");
            }
        }
        Debuger.Log("UNITY SEND:" + message);
    }
}
