using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LoadManager : MonoBehaviour
{
	private float m_fDownLoadProgress = 0;

	#region 本機Assetpath
	string assetsPathNew{
		get{ return ConfigureManager.assetPathnew; }
	}
	#endregion

	#region New LoadAssetbundlePath

	IEnumerator GetAssetBundle()
	{
		var www = UnityWebRequest.GetAssetBundle("http://www.my-server.com/myData.unity3d");
		yield return www.Send();
		if (www.isError) {
			Debug.Log(www.error);
		} else {
			// Get downloaded asset bundle
			var bundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
		}
	}

	#endregion

	#region patchContent Length
	private void getPatchFileContentLength()
	{
		var request = WebRequest.Create("http://patch.example/files/patch.json");
		request.Method = "HEAD";
		string username = "patchuser";
		string password = "<PASSWORD>";
		string authInfo = username + ":" + password;

		authInfo = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(authInfo));
		request.Headers.Add("Authorization", "Basic " + authInfo);

		using (var response = request.GetResponse())
		{
			float saveFileParse = 0;

			float.TryParse(response.ContentLength.ToString (), out saveFileParse);

			Debuger.Log("ContentLength:" + saveFileParse);

		}
	}

	#endregion

	#region New Loading Effect

	[SerializeField]
	public GameObject loadingPanel = null;
	public Image logoImage = null;
	[SerializeField]
	public iTween.EaseType logoTypeIn = iTween.EaseType.easeOutBack;
	[SerializeField]
	public iTween.EaseType logoTypeOut = iTween.EaseType.easeInQuart;
	private void Fade(Image image,float alpha,float time,bool isDisabledLoadingPanel)
	{
		Color c1 = image.color;
		c1.a = alpha;
		Hashtable hash = new Hashtable ();
		hash.Add ("from", image.color);
		hash.Add ("to", c1);
		hash.Add ("time", time);
		hash.Add ("onupdate", (System.Action<object>)((newVal) => {
			image.color=(Color)newVal;
		}));
		hash.Add ("oncompleteparams", gameObject);
		hash.Add ("onupdatetarget", gameObject);
		if(isDisabledLoadingPanel)
		{
			hash.Add ("oncomplete", "LogoShowComplete");
			hash.Add ("oncompletetarget", gameObject);
		}

		iTween.ValueTo(image.gameObject, hash);
	}
	void ScaleLogo(Image image,float time)
	{
		Hashtable hash = new Hashtable ();
		hash.Add ("time", time);
		hash.Add ("scale", image.transform.localScale*1.1f);
		hash.Add ("oncomplete", (Action<object>)((newVal) => {
			image.transform.localScale=new Vector3(1,1,1);
		}));

		iTween.ScaleTo(image.gameObject,hash);
	}
	void PongLogo(Image image,bool isIN)
	{
		float pongY = 30;
		if (isIN) 
		{
			iTween.MoveFrom (image.gameObject, iTween.Hash ("y", -pongY, "time", 0.5f, "islocal", true));
		}
		else 
		{
			RectTransform imgRect = image.GetComponent<RectTransform> ();
			Hashtable hash = new Hashtable ();
			hash.Add ("from", Vector3.zero);
			hash.Add ("to", new Vector3(0,pongY,0));
			hash.Add ("time", 1f);
			hash.Add ("onupdate", (System.Action<object>)((newVal) => {
				imgRect.localPosition=(Vector3)newVal;
			}));
			iTween.ValueTo(image.gameObject, hash);
		}
	}

	public void SetLoadingShow(bool sw)
	{
		
		iTween.Stop (loadingPanel, true);
		
		if (sw) { loadingPanel.SetActive (sw); }
		else {
		}
		float alpha = sw?1:0;
		if (!sw) {
			float fadeInDuration = 0.5f;
			Fade (logoImage, alpha, fadeInDuration,false);
			Fade(loadingPanel.GetComponent<Image>(), alpha, fadeInDuration+0.1f,true);
		}
		else
		{
			float fadeOutDuration = 0.5f;
			Fade (logoImage, alpha, fadeOutDuration,false);
			Fade (loadingPanel.GetComponent<Image>(), alpha, fadeOutDuration,false);
		}
		
	
		
	}
	void LogoShowComplete()
	{		
		iTween.Stop (loadingPanel, true);
		logoImage.transform.localPosition = Vector3.zero;

		loadingPanel.SetActive(false);
		
	}
	#endregion

	void Start()
	{		
		Debuger.Log ("LoadManager");
		string platformStr = string.Empty;

		#if UNITY_EDITOR
		platformStr=LoadManager.AssetBundlesPlatform(Application.platform);
		#else
		platformStr="ANDROID";
		#endif
		Debuger.Log ("LoadManager Platform:" + platformStr);
		Debuger.Log ("Application.dataPath:" + Application.dataPath);
		Debuger.Log ("Application.persistentDataPath:" + Application.persistentDataPath);
		Debuger.Log ("Application.streamingAssetsPath:" + Application.streamingAssetsPath);
		if (ConfigureManager.assetPathnew == string.Empty) 
		{
			Debuger.Log ("Application.temporaryCachePath:" + Application.temporaryCachePath);
			string path = "file://"+Application.dataPath + "/Resources";
			switch (Application.platform) {
			case RuntimePlatform.Android:
				path="file://"+Application.persistentDataPath +"/UResources/";
				Debuger.Log("Android assetsPath:" + path);
				break;
			case RuntimePlatform.IPhonePlayer:
				path="file://"+Application.persistentDataPath +"/UResources/";
				Debuger.Log("IPhonePlayer assetsPath:" + path);
				break;
			case RuntimePlatform.WebGLPlayer:
				path = GlobalManager.Instance.assetPath;
				break;
			default:
				break;
			}
			ConfigureManager.Instance.SetAssetsPath(path);
		}
		Debuger.Log("assetsPath:"+assetsPathNew);
	}

	public delegate void Callback(GameObject gameObject);

	public void StartLoadAssetBunlde(string fullPath,Callback callback)
	{
		currentLoadNameObj = fullPath;
		Debuger.Log("StartLoadAssetBunlde:"+fullPath);

		if (bundle != null && !bundle.isDone)
		{
            Common.DebugSetNotification("bundle.Dispose", UI.Dialogs.eIconType.None);
		}

		// Kept after the start, so that the next load's LoadGameObject stops this one.
		IEnumerator load = LoadGameObject(fullPath,callback);
		StartCoroutine(load);
		loadGameObjectFn = load;
	}
	public Dictionary<string,string> machineVersionDict;

	public string currentLoadNameObj;
	WWW bundle;
	IEnumerator loadGameObjectFn;

	IEnumerator Load(string url,int version)
	{

		WWW www = WWW.LoadFromCacheOrDownload(url, version);
        Common.DebugSetNotification("load:"+url, UI.Dialogs.eIconType.None);
		yield return www;
	}

	IEnumerator LoadGameObject(string path,Callback callback)
	{
        if (path == string.Empty)
        {
            Debuger.Log("LoadGameObject NO MODEL NAME!!!");
            yield return 0;
        }
		Debuger.Log ("LoadGameObject assetsPath:" + assetsPathNew);
		Debuger.Log ("LoadGameObject 檔案路徑:" + path);
		if (bundle != null) 
		{

			if (bundle.isDone&&bundle.assetBundle) 
			{
				bundle.assetBundle.Unload(false);
			}
			bundle.Dispose();
			bundle = null;
            Common.DebugSetNotification("bundle.Dispose2", UI.Dialogs.eIconType.None);
			StopCoroutine(loadGameObjectFn);
			yield return null;
		}
		bundle = new WWW(path);
		while (bundle != null && !bundle.isDone) {
			m_fDownLoadProgress = bundle.progress;
			Debuger.Log ("LoadManager m_fDownLoadProgress:" + m_fDownLoadProgress);
			yield return null;
		}
		Debuger.Log("LoadGameObject load:"+path);
		yield return bundle;
		if(bundle!=null&&bundle.isDone)
		{
			if(bundle.error!=null&&bundle.error.Length>0)
			{			
				if(Debuger.EnableLog)
				{
					MainViewController.Instance.getMainView.ShowContentWindow("Can't Load Model","Error Message:"+bundle.error);
				}

				Debuger.LogWarning("[Can't Load Model]: Error Message:"+bundle.error);
				if(bundle.assetBundle)
				{bundle.assetBundle.Unload(false);}
				callback(null);
				yield return null;
				bundle=null;
			}
			else if(bundle.assetBundle != null)
			{
				//--- Loaded Assets---//
				bool finded = false;
				GameObject[] allGo=bundle.assetBundle.LoadAllAssets<GameObject>();
				foreach (GameObject loadGO in allGo) {
					print("Loaded asset Name:"+loadGO.name);
					if (loadGO.GetComponent<PrefabLightmapData> () != null) {
						callback (loadGO);
						finded = true;
						break;
					}
				}
				if (!finded) {
					GameObject mainGO = (GameObject)bundle.assetBundle.mainAsset;
					if (mainGO != null) {
						callback (mainGO);
						finded = true;
					}
				}
				if (!finded) {
					foreach (GameObject loadGO in allGo) {
						if (loadGO.GetComponent<Animator> ()) {
							callback (loadGO);
							finded = true;
							break;
						}
					}
				}
				if (!finded) {
					callback (null);
				}

				yield return 0;
				if(bundle.assetBundle)
				{bundle.assetBundle.Unload(false);}

				bundle=null;
			}
			else
			{
				Common.NoticeWarning("Bundle assetBundle is NULL errMsg:"+bundle.error);
				callback(null);
				if(bundle.assetBundle)
				{bundle.assetBundle.Unload(false);}
				yield return 0;
				bundle=null;
			}
		}

	}

	#region Test

	public static string AssetBundlesPlatform(RuntimePlatform platform)
	{
		string assetBundlePath = string.Empty;
		switch (platform) {
		case RuntimePlatform.IPhonePlayer:
			assetBundlePath=AssetBundleDevice.iOS.ToString();
			break;
		case RuntimePlatform.Android:
			assetBundlePath=AssetBundleDevice.android.ToString();
			break;
		case RuntimePlatform.OSXEditor:
			assetBundlePath=AssetBundleDevice.osx64.ToString();
			break;
		case RuntimePlatform.WindowsEditor:
			assetBundlePath=AssetBundleDevice.win64.ToString();
			break;
		case RuntimePlatform.WebGLPlayer:
			assetBundlePath=AssetBundleDevice.webgl.ToString();
			break;
		default:
			assetBundlePath=string.Empty;
			break;
		}
		return assetBundlePath;
	}

	#endregion
}
