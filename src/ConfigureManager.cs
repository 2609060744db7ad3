/*
 * Persistent singleton that holds the app configuration received from outside. Assigning initData
 * rebuilds the per-language text table and the spot lookup, sets MainVC to Main, raises
 * eventMachineChanged and applies the app settings. LangChange later switches the current language
 * and raises eventLanguageChanged, and GetAlongLang reads the tables these two paths build. A Lang
 * object is built from a Languages XML file under the path given to SetAssetsPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelrovel;


/// <summary>
/// Background Configure Manager
/// 
/// 
/// for All language.
/// </summary>
public class ConfigureManager : MonoBehaviour {

    public delegate void Callback();

    private static ConfigureManager _instance;
    public static ConfigureManager Instance {
        get { return _instance; }
    }

    public event EventChanged eventLanguageChanged;
    public event EventChanged eventMachineChanged;
    
    public Pelrovel.InitData _initData;
    public Pelrovel.InitData initData {
        get {
            return _initData;
        }
        set {
            _initData = value;

            // Set Json language data
            langsData = new Dictionary<string, Dictionary<string, AnimateLanguageDataStruct>>();
            currentLang = _initData.machine_data.animate_language.lang_id;
            // Only the language named in the data gets a table; if its lang_data is null, no table
            // exists for currentLang.
            SetLanguageData(_initData.machine_data.animate_language.lang_data, currentLang);

            // Set Spot datas
            spotsDict = new Dictionary<string, SpotsStruct>();
            // Reads back through the singleton, which is this object once Awake has run.
            foreach (SpotsStruct spot in ConfigureManager.Instance.initData.machine_data.feature_info.spots) {
                // A repeated spot id is logged and skipped, so the first spot with that id is
                // kept.
                if (spotsDict.ContainsKey(spot.id)) {
                    Debuger.LogError("Same Spot in one array!!!!!!!");
                    continue;
                }
                spotsDict[spot.id] = spot;
            }

            Common.MainVC.ChangeStatus(StatusEnum.Main);

            // Trigger event
            if (eventMachineChanged != null)
                eventMachineChanged(this, new CommonEventArgs(_initData.machine_data.feature_info));

            // 取得App Setting
            ConfigureManager.Instance.autoRotationSecond = _initData.setting_data.auto_rotation_second;
            // Settings are applied after the event fires, so handlers still see the previous
            // rotation time and the previous editor and debug flags.
            isEditorMode = _initData.setting_data.editor_mode == 1;
            Debuger.EnableLog = _initData.setting_data.debug_mode == 1;
        }
    }
    
    public Dictionary<string, SpotsStruct> spotsDict;
    private Lang _LMan;

    Dictionary<string, Dictionary<string, AnimateLanguageDataStruct>> langsData;
    
    #region For App Setup Setting

    /// <summary>
    /// Range only bounds the Inspector slider; values assigned from setting_data are not clamped.
    /// </summary>
    [Range(10.0f, 600.0f)]
    public float autoRotationSecond = 15f;
    public bool isEditorMode = true;
    #endregion For App Setup Setting

    public Pelrovel.FeatureInfoStruct machineInfo {
        get {
            return _initData.machine_data.feature_info;
        }
    }

    string _assetPath = string.Empty;
    /// <summary>
    /// This static shortcut needs Instance to exist, and it stays empty until SetAssetsPath runs.
    /// </summary>
    public static string assetPathnew {
        get {
            return Instance._assetPath;
        }
    }

    string currentLang = "en";
    public string CurrentLang {
        get {
            return currentLang;
        }
    }

    public Lang LMan {
        get { return _LMan; }
    }

    #region Init

    void Awake() {
        // Keeps the first instance; later copies destroy their own GameObject and return before
        // DontDestroyOnLoad.
        if (_instance != null && _instance != this) {
            DestroyImmediate(gameObject);
            return;
        } else {
            _instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void SetAssetsPath(string path) {
        _assetPath = path;
        Debuger.Log("SetAssetsPath:" + path);
    }

    // Use this for initialization
    void Start() {
    }

    IEnumerator GetWWWLanguage(string jsonName) {

        // For example, jsonName "jp" resolves to Languages/lang_jp.xml under the asset path.
        string path = System.IO.Path.Combine(assetPathnew, "Languages/" + "lang_" + jsonName + ".xml");

        Debuger.Log("GetWWWLanguage path:" + path);
        // The request carries an HTTP Basic Authorization header built from a base64-encoded
        // user:password string.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes("<USERNAME>" + ":" + "<PASSWORD>");
        string base64 = System.Convert.ToBase64String(toEncodeAsBytes);
        headers["Authorization"] = "Basic " + base64;
        WWW www = new WWW(path, null, headers) ;

        yield return www;//開始執行Coroutine(協程)并且將每一幀的Updata完成時返回

        // On error this only logs and ends, leaving any earlier Lang in place.
        if (www.error != null) {
            Debuger.LogError("GetWWWLanguage error:" + www.error);
            yield break;
        } else {
            string xmlStr = www.text;
            Debuger.Log("GetWWWLanguage xmlStr:" + xmlStr);
            _LMan = new Lang(xmlStr, currentLang, true);
        }
    }

    private void SetLanguageData(AnimateLanguageDataStruct[] dataList, string langID) {
        if (dataList != null) {
            Dictionary<string,AnimateLanguageDataStruct> newDict = new Dictionary<string, AnimateLanguageDataStruct>();
            foreach (AnimateLanguageDataStruct item in dataList) {
                // A repeated key_value overwrites the earlier entry, so the last one wins.
                newDict[item.key_value] = item;
            }
            // Covers calls made before the first initData assignment, which is what otherwise
            // creates the outer table.
            if (langsData == null) {
                Common.NoticeWarning("Not init yet!");
                langsData = new Dictionary<string, Dictionary<string, AnimateLanguageDataStruct>>();
            }
            langsData[langID] = newDict;
        }
        Debuger.Log("SetLanguageData");
    }

    public void SetMachineData(string jsonName) {
        Debuger.Log("SetMachineData jsonName:" + jsonName);
        // Passes the XML path straight to Lang, with the flag set to true when the asset path
        // contains "http".
        _LMan = new Lang(System.IO.Path.Combine(assetPathnew, "Languages/" + "lang_" + jsonName + ".xml"), currentLang, assetPathnew.Contains("http"));
    }

    /// <summary>
    /// 取得當前 製機場語言
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public Pelrovel.AnimateLanguageDataStruct GetAlongLang(string key) {
        // Needs a table for currentLang, and the lookup throws before one exists; a missing key
        // returns a default struct.
        if (langsData[currentLang].ContainsKey(key)) {
            return langsData[currentLang][key];
        }
        return new AnimateLanguageDataStruct();
    }

    public void LangChange(LanguageSetData inputData) {
        // Tables for other languages stay in langsData, and this language's table is replaced only
        // when lang_data is not null.
        currentLang = inputData.animate_language.lang_id;
        SetLanguageData(inputData.animate_language.lang_data, currentLang);

        if (eventLanguageChanged != null)
            eventLanguageChanged(this, new CommonEventArgs(inputData));

        Debug.Log("LangChange");
    }

    private string resultJsonTagInfoJsonStr;
    IEnumerator FixPath(string fileName, Callback completeCallback) {
        string filePath = System.IO.Path.Combine(assetPathnew.Replace("file://",string.Empty), "TagInfo/"+ fileName);
        Debuger.Log("BBFixPath filePath:" + filePath);

        if (filePath.Contains("://")) {
            WWW www = new WWW(filePath);

            yield return www;
            resultJsonTagInfoJsonStr = www.text;
            Debuger.Log("FixPath WWW " + resultJsonTagInfoJsonStr);
        } else {
            resultJsonTagInfoJsonStr = System.IO.File.ReadAllText(filePath);
            Debuger.Log("FixPath NOT WWW: " + resultJsonTagInfoJsonStr);
        }
        // The callback runs after resultJsonTagInfoJsonStr has been set on either branch.
        completeCallback();
    }

    #endregion Init

}
