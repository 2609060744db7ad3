/*
 * Static helpers: fixed colours, a lookup of the main view controller, loading of the spot prefab,
 * and notification shortcuts that post to the panel of MainViewController.Instance. Extns adds
 * string-to-int parsing and object-to-dictionary conversion.
 */
using UnityEngine;
using UI.Dialogs;
using UnityEngine.SceneManagement;

public class Common {

    private static MainViewController _mainController;

    /// <summary>
    /// Channels are written on a 0–255 scale and divided into Unity's 0–1 range; for example,
    /// 220/255 ≈ 0.863.
    /// </summary>
    private static Color redColor = new Color(220f / 255f, 0f / 255f, 45f / 255f);
    private static Color orgColor = new Color(240f / 255f, 150f / 255f, 0f / 255f);
    private static Color greenColor = new Color(0f / 255f, 180f / 255f, 180f / 255f);

    public enum CompanyColorType { Red, Yellow, Green};
   

    public static void FullScreenToggle() {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public static string Lang(string key) {
        return ConfigureManager.Instance.LMan.getString(key);
    }

    public static MainViewController MainVC {
        get {
            if (_mainController != null) return _mainController;
            // With no cached controller, this finds the GameObject named MainController on each
            // access.
            return GameObject.Find("MainController").GetComponent<MainViewController>();
        }
    }

    #region Company

    public static GameObject CompanySpot() {
        return Resources.Load<GameObject>("Spot_new"); //select Spot
    }

    public static Color CompanyMainColor() {
        return redColor;
    }

    #endregion Company

    public static string GetPlatformName() {
        return string.Empty;
    }

    public static void NoticeWarning(string text) {
        MainViewController.Instance.NotificationPanel.AddNotification(text, eIconType.Warning);
    }

    public static void NoticeInfo(string text) {
        MainViewController.Instance.NotificationPanel.AddNotification(text, eIconType.Information);
    }

    public static void DebugSetNotification(string text, eIconType icontype = eIconType.None) {
        // The notification appears only when debug logging is on, prefixed with "[Debug]:".
        if (Debuger.EnableLog) {
            Debuger.LogWarning(text);
            MainViewController.Instance.NotificationPanel.AddNotification("[Debug]:" + text, icontype);
        }
    }
}

public static class Extns {
    public static int ParseFast(this string s) {
        int result = 0;
        for (int i = 0; i < s.Length; i++) {
            char letter = s[i];
            // Shifts earlier digits one decimal place; for example, "305" gives 3, then 30, then
            // 305. An empty string returns 0.
            result = 10 * result;
            result += (int)char.GetNumericValue(letter);
        }
        return result;
    }

    public static System.Collections.Generic.Dictionary<string, object> AsDictionary<T>(this T source) {
        // Round-trips through JsonUtility, so only the fields it serializes appear; the as cast
        // gives null when the JSON is not an object.
        return MiniJSON.Json.Deserialize(JsonUtility.ToJson(source)) as System.Collections.Generic.Dictionary<string, object>;
    }
}
