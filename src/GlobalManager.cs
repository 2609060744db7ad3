/*
 * Keeps one instance alive across scene loads. It holds a language code and a base asset folder,
 * which defaults to the data path and is used to build asset paths and file URLs.
 */
using UnityEngine;
using System.IO;
public class GlobalManager : MonoBehaviour {
	private static GlobalManager _instance;
	public static GlobalManager Instance {
		get {
			return _instance;
		}
	}
	public string setLanguage = "en";
	public string assetPath = string.Empty;


	void Awake () {  
		// The first instance to wake becomes the shared one and survives scene loads, while any
		// later copy destroys its own object.
		if (_instance != null && _instance != this) {
			DestroyImmediate(this.gameObject); 
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);   
		}
		if (assetPath == string.Empty) {
			assetPath = Application.dataPath;
		}
	}

	public string getPlatformAssetPath() {
		return "file://" + Path.Combine (assetPath, LoadManager.AssetBundlesPlatform (Application.platform));
	}

	public string combineAssetPath(string folder) {
		return Path.Combine (assetPath,folder);
	}

}
