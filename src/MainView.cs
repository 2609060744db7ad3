/*
 * Loads a machine model from an asset path in the configuration and places a copy under
 * machineObj. It sets up the model's lighting, shaders, orbit camera and localized 3D text, then
 * switches cameras, lights, rotation and feature spots as MainViewController changes status. A
 * machine-change event runs StartLoadConfigDataModel, then LoadNewModel, then the
 * DelayLoadNewModel coroutine, and LoadManager hands the result to LoadedGameObject, which ends in
 * ModelReady. ModelReady subscribes HandleStatusChange and raises eventMachineLoadComplete. The
 * play/stop control drives auto-rotation in Main and Feature and the animator in other statuses,
 * while LoadCurrentMachineData writes the live camera, text, spot and clip settings back into the
 * configuration.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Pelrovel;
using System.Collections.Generic;
using UI.Dialogs;

/// <summary>
/// Most methods fetch SmoothRotation from machineObj on each call; only SetAutoRotation caches it,
/// in modelSmoothRotation.
/// </summary>
public class MainView : MonoBehaviour
{
	#region local var
	[SerializeField]
	private Text statusLabel;
	[SerializeField]
	private GameObject machineObj;
	/// <summary>
	/// Camera found inside the loaded model, or null if it has none; ChangeCameraSetting uses it to
	/// choose the field of view, and UnloadModel clears it.
	/// </summary>
	private	Camera			modelCamera;
	[SerializeField]
	private GameObject				testCubeModel;
	[SerializeField]
	private	bool			_showTestCubeModel;
	#region popBtn
	public GameObject			spotObject;
	public Button				animateControllerButton;
	public Button				featureButton;
	/// <summary>
	/// Hidden again on every status change by ExecChangeStatus.
	/// </summary>
	public GameObject			spotChildEditorGO;	//for positionEditor
	#endregion


	/// <summary>
	/// Looked up in Awake by the object name "LoadMgr"; if no such object exists, GameObject.Find
	/// returns null and the GetComponent call throws.
	/// </summary>
	private LoadManager			loadMgr;
	#endregion

	#region global var
	public		GameObject		machineModel;
	/// <summary>
	/// Every spot instance built by ShowFeatureSpots; inside and outside hold the same objects
	/// split by mode, and DestroySpots empties all three together.
	/// </summary>
	IList<GameObject>			spotList				=	new List<GameObject>();
	#endregion

	#region text
	private TextMesh[] 											texts;
	/// <summary>
	/// Font size, alignment and text of each TextMesh, keyed by GameObject name and captured the
	/// first time UpdateTextUI runs with this empty; a later mesh with the same name overwrites the
	/// earlier entry.
	/// </summary>
	private Dictionary<string, Pelrovel.AnimateLanguageDataStruct>	textDefaultData;
	#endregion

	private bool				remeberAutoRot			=	true;

	/// <summary>
	/// Pose of machineObj captured in Awake; ResetMoveObjPosition returns the machine to it.
	/// </summary>
	private Vector3 			_initPosition;
	private Quaternion 			_initRotate;
	/// <summary>
	/// Keys are the current model's renderers, which SetToonShader switches to toonShader; the
	/// stored names are not read by that loop.
	/// </summary>
	private Dictionary<Renderer, string> toonShaderList	=	new Dictionary<Renderer, string> ();

	/// <summary>
	/// Starts at 50 and is replaced by the field of view of the model's own camera when the loaded
	/// model has one.
	/// </summary>
	private float				modelCamereFOV			=	50;
	public UI.Dialogs.eThemeImageSet ImageSet = UI.Dialogs.eThemeImageSet.SharpEdges;
	public UI.Dialogs.eOutlineMode OutlineMode         = UI.Dialogs.eOutlineMode.None; // only applies to border frame
	public string                  ColorScheme             = "Dark";

	/// <summary>
	/// Raised by ModelReady with the instantiated model in the event args.
	/// </summary>
	public event EventChanged	eventMachineLoadComplete;

	/// <summary>
	/// Setting this also sets the test cube's active state, so testCubeModel must be assigned
	/// before the setter runs.
	/// </summary>
	public bool showTestCubeModel
	{
		get
		{
			return _showTestCubeModel;
		}
		set
		{
			testCubeModel.SetActive(value);
			_showTestCubeModel	=	value;
		}
	}

    /// <summary>
    /// Captures machineObj's pose before anything moves it, and hides the play/stop button until a
    /// model is ready.
    /// </summary>
    void Awake()
	{
		_initPosition								=	machineObj.transform.position;
		_initRotate									=	machineObj.transform.rotation;
		testCubeModel.SetActive						(_showTestCubeModel);
		loadMgr										=	GameObject.Find("LoadMgr").GetComponent<LoadManager>();
		animateControllerButton.gameObject.SetActive(false);
	}
	void OnValidate()
	{
		showTestCubeModel							=	_showTestCubeModel;
	}
	/// <summary>
	/// vSyncCount is set to 0 so that the 60 fps targetFrameRate takes effect. The machine-changed
	/// subscription is what starts the first model load, and the animation-complete subscription
	/// lets the button icon return to play when a clip ends.
	/// </summary>
	void Start()
	{
		QualitySettings.vSyncCount					=	0;
		Application.targetFrameRate					=	60;
		texts 										=	FindObjectsOfType<TextMesh>();
		textDefaultData								=	new Dictionary<string, Pelrovel.AnimateLanguageDataStruct>();
		ConfigureManager.Instance.eventLanguageChanged			+=	HandleLanguaged;
		ConfigureManager.Instance.eventMachineChanged			+=	EventHandleMachineChange;
		MainViewController mainVc					=	Common.MainVC;
		statusLabel.text							=	mainVc.CurrentStatus.ToString();
		ActivePlayStopButton						(false);
		featureButton.gameObject.SetActive			(false);

		AnimateController.Instance.eventAnimatePlayComplete		+=	AnimateController_Instance_eventAnimatePlayComplete;
		
	}
	
	
	/// <summary>
	/// 執行點炸詳細資料區域
	/// </summary>
	/// <param name="go"></param>
	public void LoadedSpotGameObject(GameObject go)
	{
		// ShowFeatureSpots clones spotObject and reads SpotObj from each clone, so this must run
		// before spots are built.
		go.AddComponent<SpotObj>();
		spotObject				=	go;
	}


    #region event handler
	private void ActivePlayStopButton(bool sw)
	{
		animateControllerButton.gameObject.SetActive(sw);
		PlayStopImageToggleByStatus();
	}

	/// <summary>
	/// Shows the play/stop button if it is hidden, then sets both the on/off state and the speed of
	/// auto-rotation and refreshes the icon.
	/// </summary>
	private void MachineShowRotation(bool sw = true, int speed = 5)
	{
		if (!animateControllerButton.gameObject.activeInHierarchy)
		{
			ActivePlayStopButton(true);
		}
		SmoothRotation			smRotation	=	machineObj.GetComponent<SmoothRotation>();
		smRotation.autoRotation				=	sw;
		smRotation.autoRotationSpeed		=	speed;
		PlayStopImageToggleByStatus();
	}

	/// <summary>
	/// Sets the state directly rather than toggling it. In Main and Feature it goes through
	/// SetAutoRotation. In other statuses Play or Pause is sent only when the requested state
	/// differs from isPlaying, so a repeated call does nothing.
	/// </summary>
	public void PlayStopControl(bool sw){
		StatusEnum cntStatus = MainViewController.Instance.CurrentStatus;
		if (cntStatus ==  StatusEnum.Main || cntStatus == StatusEnum.Feature)
		{
			SetAutoRotation(sw);
		}else
		{
			bool playStatus	=	AnimateController.Instance.isPlaying();
			if(sw != playStatus){
				if(sw){
					AnimateController.Instance.AnimateControl(AnimateControlType.Play);
				}else{
					AnimateController.Instance.AnimateControl(AnimateControlType.Pause);
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses between the rotation toggle and the animation toggle from the controller's current
	/// status.
	/// </summary>
	public void PlayStopControlToggle()
	{
		StatusEnum cntStatus = MainViewController.Instance.CurrentStatus;
		if (cntStatus ==  StatusEnum.Main || cntStatus == StatusEnum.Feature)
		{
			RotationPlayControlToggle();
		}else
		{
			AnimatePlayControlToggle();
		}
	}


	/// <summary>
	/// Keeps the button sprite and the outgoing play/stop message in line with what is running;
	/// stopSprite shows while something plays. In Main and Feature it also arms or cancels the idle
	/// restart. Example: with auto_rotation_second = 15, stopping rotation in Main starts
	/// IdleAutoRotation, which turns rotation back on 15 s later. With a value of 5 no timer is
	/// armed, and in Feature none is armed at all.
	/// </summary>
	private void PlayStopImageToggleByStatus()
	{
		StatusEnum cntStatus = MainViewController.Instance.CurrentStatus;
		if (cntStatus ==  StatusEnum.Main || cntStatus == StatusEnum.Feature)
		{
			SmoothRotation			smRotation	=	machineObj.GetComponent<SmoothRotation>();
			if(smRotation.autoRotation){	//playing
				animateControllerButton.image.sprite	=	stopSprite;
				SendMessageMgr.Instance.PlayStopStatusChange("play");
				if(idleRotationFn != null){	//取消待機
					StopCoroutine(idleRotationFn);
					idleRotationFn							=	null;
				}
			}else{
				animateControllerButton.image.sprite	=	playSprite;
				SendMessageMgr.Instance.PlayStopStatusChange("stop");
				// The null check keeps a second idle coroutine from starting while one is already
				// waiting.
				if(idleRotationFn == null && ConfigureManager.Instance.initData.setting_data.auto_rotation_second >= 10 &&	//啟動待機
				   cntStatus == StatusEnum.Main)
				{
					idleRotationFn							=	IdleAutoRotation(ConfigureManager.Instance.initData.setting_data.auto_rotation_second);
					StartCoroutine						(idleRotationFn);
				}
			}
		}else
		{
			bool playStatus	=	AnimateController.Instance.isPlaying();
			if(playStatus){
				animateControllerButton.image.sprite	=	stopSprite;
				SendMessageMgr.Instance.PlayStopStatusChange("play");
			}else{
				animateControllerButton.image.sprite	=	playSprite;
				SendMessageMgr.Instance.PlayStopStatusChange("stop");
			}
		}
	}
	
	/// <summary>
	/// Returns early when the state is unchanged, so the icon and message are sent only on a real
	/// change.
	/// </summary>
	public void SetAutoRotation(bool sw)
	{
		if (modelSmoothRotation == null)
			modelSmoothRotation =  machineObj.GetComponent<SmoothRotation>();
		if (modelSmoothRotation.autoRotation == sw)
			return;
		
		modelSmoothRotation.autoRotation = sw;
		PlayStopImageToggleByStatus();
	}
	
	/// <summary>
	/// Flips autoRotation on the component directly and always refreshes the icon afterwards.
	/// </summary>
	private void RotationPlayControlToggle()
	{
		StatusEnum cntStatus = MainViewController.Instance.CurrentStatus;
		if (cntStatus ==  StatusEnum.Main || cntStatus == StatusEnum.Feature)
		{
			SmoothRotation			smRotation	=	machineObj.GetComponent<SmoothRotation>();
			smRotation.autoRotation				=	!smRotation.autoRotation;
		}
		PlayStopImageToggleByStatus();
	}
	
	/// <summary>
	/// Does nothing in Main or Feature, where the button controls rotation instead.
	/// </summary>
	private void AnimatePlayControlToggle()
	{
		StatusEnum cntStatus = MainViewController.Instance.CurrentStatus;
		if (cntStatus ==  StatusEnum.Main || cntStatus == StatusEnum.Feature)
			return;
		
		if (AnimateController.Instance.isPlaying())
		{
			AnimateController.Instance.AnimateControl(AnimateControlType.Pause);
		}else
		{
			AnimateController.Instance.AnimateControl(AnimateControlType.Play);
		}
		PlayStopImageToggleByStatus();
	}
	
	void AnimateController_Instance_eventAnimatePlayComplete(object sender, AnimateEventArgs e)
	{
		PlayStopImageToggleByStatus();
	}
	
	/// <summary>
	/// Waits 0.3 s and then asks the controller to switch to Main, which reaches ExecChangeStatus
	/// through the status event.
	/// </summary>
	IEnumerator WaitAndAutoRotationAndToMainState()
	{
		yield		return	new WaitForSeconds(0.3f);
		MainViewController.Instance.ChangeStatus(StatusEnum.Main);
	}

	/// <summary>
	/// After the delay, turns rotation back on through SetAutoRotation. Its icon refresh sees
	/// rotation playing and clears idleRotationFn, so a later stop can arm a new timer.
	/// </summary>
	IEnumerator IdleAutoRotation(float second)
	{
		yield		return	new WaitForSeconds(second);
		SetAutoRotation	(true);
		idleRotationFn					=	null;
	}

	/// <summary>
	/// True from LoadNewModel until ModelReady; a second LoadNewModel call seen while it is set
	/// logs a warning and may stop the pending delay.
	/// </summary>
	private	bool		isLoadNewModel				=	false;
	/// <summary>
	/// Tells whether DelayLoadNewModel has passed its 0.5 s wait, so LoadNewModel stops only a
	/// coroutine that has not yet handed the path to LoadManager.
	/// </summary>
	private	bool		isDelayLoadNewModelDone		=	false;
	private IEnumerator	delayLoadNewModelFn;

	void Update()
	{
	}

	void StartLoadConfigDataModel()
	{
		string	modelName		=	ConfigureManager.Instance.initData.machine_data.machine_id;
		string	modelAssetPath	=	ConfigureManager.Instance.initData.machine_data.init_config.model_asset_path_url;

		int screenW						=	Screen.currentResolution.width;
		Debuger.Log("screenW:"+screenW);
		string	scaleImageStr			=	string.Empty;
		if(screenW > 3000){
			scaleImageStr				=	"@3x";
		}else if(screenW > 1024){
			scaleImageStr				=	"@2x";
		}
		string	logoImagePath			=	ConfigureManager.Instance.initData.machine_data.init_config.logo_image;
		Debuger.Log("scaleImageStr:" + scaleImageStr);
		StartCoroutine(LoadLogo(logoImagePath));
		LoadNewModel(modelAssetPath);
	}
	
	/// <summary>
	/// Downloads with WWW and yields until the request is done. It then wraps the whole texture in
	/// a sprite with a bottom-left pivot and assigns it with alpha 0, so the logo starts out
	/// invisible.
	/// </summary>
	IEnumerator LoadLogo(string url)
	{	
		WWW www		=	new WWW(url);
		yield		return	www;
		Sprite		logoSprite;
		logoSprite	=	Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f));
		loadMgr.logoImage.color		=	new Color(1, 1, 1, 0);
		loadMgr.logoImage.sprite	=	logoSprite;
	}
	
	

	/// <summary>
	/// Returns at once when no model is loaded, so it can be called repeatedly. Unsubscribing keeps
	/// status changes from acting on a destroyed model, and the spots go with it.
	/// </summary>
	public void RealDestroyModel()
	{
		if (machineModel == null)
			return;
		Common.DebugSetNotification("RealDestroyModel unLoad:"+machineModel.name, eIconType.Information);
		Destroy(machineModel);
		machineModel = null;
		Common.MainVC.eventStatusChanged -= HandleStatusChange;	// no model to change: ModelReady adds it again
		Resources.UnloadUnusedAssets();
		DestroySpots();
	}

	/// <summary>
	/// The name is the last path segment with ".pelrovelAsset" removed, e.g.
	/// "models/pump.pelrovelAsset" gives "pump". If a load is pending and its delay has not
	/// finished, that coroutine is stopped so only the newest path loads. A load already handed to
	/// LoadManager is not stopped here.
	/// </summary>
	public void LoadNewModel(string modelPath)
	{
		string[] 			splittedArray	=	modelPath.Split(new char[] {'/'});
		string				 aModelName		=	splittedArray[splittedArray.Length - 1].Replace(".pelrovelAsset", string.Empty);
		// destory current model.
		if (machineModel != null){
			RealDestroyModel();
		}
		// stop animate play.
		ActivePlayStopButton(false);
		// load new model.
		if (isLoadNewModel){
			Debuger.LogWarning("Current is Load :" + loadMgr.currentLoadNameObj + " , you can't load : " + modelPath);
			dragMouse.resetting				=	true;
			if (isDelayLoadNewModelDone == false)
				StopCoroutine					(delayLoadNewModelFn);
		}
		isLoadNewModel						=	true;
		Debuger.Log("LoadNewModel mName:"+modelPath);
		SendMessageMgr.Instance				.LoadModelStatus(SendMessageMgr.LoadModelEnum.Loading, 0f);
		delayLoadNewModelFn					=	DelayLoadNewModel(modelPath);
		StartCoroutine						(delayLoadNewModelFn);
	}
	/// <summary>
	/// After a 0.5 s wait it clears the rotations of machineObj and the tag root, stops
	/// auto-rotation, and passes LoadedGameObject to LoadManager as the completion callback.
	/// </summary>
	IEnumerator DelayLoadNewModel(string modelPath)
	{
		isDelayLoadNewModelDone				=	false;
		Common.DebugSetNotification("LoadNew:" + modelPath, eIconType.None);		
		yield								return	new WaitForSeconds(0.5f);
		isDelayLoadNewModelDone				=	true;
		machineObj.transform.rotation		=	new Quaternion(); //initial Rotation
		machineObj.GetComponent<SmoothRotation>().autoRotation		=	false;
		tagGameObjectRoot.transform.rotation	=	new Quaternion(); //initial Rotation
		loadMgr.StartLoadAssetBunlde		(modelPath, LoadedGameObject);
	}

	/// <summary>
	/// Clearing modelCamera makes ChangeCameraSetting fall back to its default field of view.
	/// Clearing textDefaultData makes the next UpdateTextUI record defaults again from the meshes
	/// it finds.
	/// </summary>
	public void UnloadModel()
	{
		Destroy(machineModel);
		modelCamera							=	null;
		MainViewController.Instance.defaultControl.enabled	=	true;
		textDefaultData.Clear();
	}

	/// <summary>
	/// Needs machineModel to be set. When the model has lights and no PrefabLightmapData, the
	/// default light takes the opposite state. Example: sw = false with two model lights turns both
	/// off and the default light on. With no model lights, the default light is only ever switched
	/// on, when sw is true.
	/// </summary>
	public	void TrunModelLight(bool sw)
	{
		Light[] machineLights	=	machineModel.GetComponentsInChildren<Light>(true);
		if (machineLights.Length > 0)
		{
			foreach (Light light in machineLights)
				light.enabled = sw;
			if(!isUsePrefabLightmapData)
				MainViewController.Instance.defalutLight.enabled= !sw;
		}else{
			if(!isUsePrefabLightmapData && sw && MainViewController.Instance.defalutLight != null)
				MainViewController.Instance.defalutLight.enabled			=	true;	//開定義型光源
		}
	}
	
	/// <summary>
	/// Copies the configured orbit limits, distances, offsets and speeds into dragMouse and points
	/// it at machineModel, which must be set. The field of view is the model camera's value when
	/// the model had one, otherwise 59.
	/// </summary>
	public void ChangeCameraSetting()
	{
		CameraSettingStruct	cameraSetting						=	ConfigureManager.Instance.initData.machine_data.init_config.camera_setting;
		Camera				defaultMainViewCamera				=	MainViewController.Instance.defaultControl;
		dragMouse.resetting										=	true;
		dragMouse.cameraOffsetY									=	cameraSetting.camera_offset.y;
		dragMouse.yMinLimit										=	cameraSetting.y_axis_limit.y_axis_limit_min;
		dragMouse.yMaxLimit										=	cameraSetting.y_axis_limit.y_axis_limit_max;
		dragMouse.distanceMin									=	cameraSetting.distance.distance_min;
		dragMouse.distanceMax									=	cameraSetting.distance.distance_max;
		dragMouse.distance										=   cameraSetting.distance.distance_best;

		dragMouse.cameraOffsetX									=	cameraSetting.camera_offset.x;
		dragMouse.cameraOffsetY									=	cameraSetting.camera_offset.y;

		dragMouse.initRotationAxis								=   cameraSetting.rotation_axis;
		dragMouse.xSpeed										=	cameraSetting.move_speed.x;
		dragMouse.ySpeed										=	cameraSetting.move_speed.y;
		if (modelCamera != null)
			defaultMainViewCamera.fieldOfView					=	modelCamereFOV;
		else
			defaultMainViewCamera.fieldOfView					=	59;
		
		dragMouse.target								=	machineModel.transform;
		defaultMainViewCamera.gameObject.transform.rotation		=	new Quaternion(); //initial Rotation
	}

	/// <summary>
	/// Original shader of each renderer of the current model, recorded at load so ResetShader can
	/// undo the toon shader.
	/// </summary>
	private Dictionary<Renderer, Shader> defaultShaderList	=	new Dictionary<Renderer, Shader>();
	public	bool			isUseToonShader					=	false;
	public	Shader			toonShader;
	private void ResetShader()
	{
		foreach(KeyValuePair<Renderer, Shader> pair in defaultShaderList){
			pair.Key.material.shader 		=	pair.Value;
		}
	}

	private void SetToonShader()
	{
		foreach(KeyValuePair<Renderer, string> pair in toonShaderList){
			pair.Key.material.shader 		=	toonShader;
		}
	}
	void OnApplicationPause(bool pause)
	{
		Debug.Log("Dana say : OnApplicationPause:"+pause);
	}
	
	public	ReflectionProbe		globalReflectionProbe;

	//實際物件存在記錄
	private bool 	isUsePrefabLightmapData;

	#region loadedGameObj
	public DragMouseOrbit								dragMouse;
	public Sprite										playSprite;
	public Sprite										stopSprite;
	/// <summary>
	/// Handle of the pending idle-restart coroutine; null means none is armed.
	/// </summary>
	private IEnumerator									idleRotationFn;
	private	SmoothRotation								modelSmoothRotation;

	/// <summary>
	/// Completion callback from LoadManager. A null object reports Failed and returns. Otherwise
	/// the loaded object gets the configured name, the configured y angle and a zero position, and
	/// is then copied under machineObj. It is set up with lights, shaders, animator, camera and
	/// texts before ModelReady runs.
	/// </summary>
	public void LoadedGameObject(GameObject go)
	{
		if (go == null)
		{	//error case.
			Debug.LogWarning("MainView LoadedGameObject Fail.");
			SendMessageMgr.Instance.LoadModelStatus(SendMessageMgr.LoadModelEnum.Failed, 0f);
			return;
		}
		Debuger.Log("LoadedGameObject got object:"+go.name);
		go.name 				=	ConfigureManager.Instance.initData.machine_data.machine_name;
		Common.DebugSetNotification("LoadedGameObject Done:"+go.name, eIconType.None);
		float				angle			=	ConfigureManager.Instance.initData.machine_data.init_config.machine_angle;
		float				oldAngle		=	go.transform.localEulerAngles.y;
		float				defLightAngle	=	30;

		go.transform.localEulerAngles		=	new Vector3(0, angle, 0);
		go.transform.position				=	Vector3.zero;
		
		// Turns the tag root by the shortest signed difference between the old and new angle.
		// Example: from 350 to 10 degrees, DeltaAngle gives 20, not -340.
		tagGameObjectRoot.transform.Rotate(new Vector3(0, Mathf.DeltaAngle(oldAngle, angle), 0));
		
		//Instantiate new model
		machineModel						=	Instantiate(go);
		// worldPositionStays false keeps the copy's local pose, so it sits at machineObj's origin
		// with the configured angle.
		machineModel.transform				.SetParent(machineObj.transform, false);
		PrefabLightmapData					aPLD	=	machineModel.GetComponent<PrefabLightmapData>();
		// Models that carry PrefabLightmapData keep the default light off; other models get it
		// aimed 30 degrees down around x.
		isUsePrefabLightmapData				=	(aPLD	!=	null);
		//建立定義型光源數值
		if (!isUsePrefabLightmapData)
		{
			MainViewController.Instance.defalutLight.transform		.rotation	=	new Quaternion();
			MainViewController.Instance.defalutLight.transform		.Rotate(new Vector3(defLightAngle, 0, 0));
			MainViewController.Instance.defalutLight				.gameObject.SetActive(true);
		}else{
			MainViewController.Instance.defalutLight				.gameObject.SetActive(false);
		}

		//讀取自動旋轉速度
		SmoothRotation		aSmoothRotation = machineObj.GetComponent<SmoothRotation>();
		if (aSmoothRotation)
			aSmoothRotation.autoRotationSpeed	=	ConfigureManager.Instance.initData.setting_data.auto_rotation_speed;

		// Both dictionaries are cleared first so that entries for the previous model's renderers
		// do not remain; Add would throw on a key that is already present.
		defaultShaderList.Clear();
		toonShaderList.Clear();
		Renderer[]	renderList				=	machineModel.GetComponentsInChildren<Renderer>(true);
		foreach(Renderer renderer in renderList){
			defaultShaderList.Add			(renderer, renderer.material.shader);
			toonShaderList.Add				(renderer, renderer.gameObject.name);
		}
		
		if(isUseToonShader){
			SetToonShader();
		}else{
			ResetShader();
		}
		
		// The animator comes from the model's root object only, and is null if the root has no
		// Animator.
		AnimateController.Instance.currentModelAnimator	=	machineModel.GetComponent<Animator>();
		BoxCollider			collider				=	machineModel.GetComponentInChildren<BoxCollider>();
		if(collider){
			collider.enabled							=	false;
		}
		//取得模型自帶的照相機和設定值
		modelCamera										=	machineModel.GetComponentInChildren<Camera>();
		if (modelCamera != null)
			modelCamereFOV								=	modelCamera.fieldOfView;
		MainViewController.Instance.modelCamera			=	modelCamera;
		ChangeCameraSetting();
		TrunModelLight(false);
		// The default light takes the color of the first light found in the model.
		Light aLight	=	machineModel.GetComponentInChildren<Light>();
		if(aLight){
			MainViewController.Instance.defalutLight.color	=	aLight.color;
		}
		if (modelCamera != null)
		{
			modelCamera.enabled				=	false;
		}
		//開始執行動作...etc
		UpdateTextUI						();
		ModelReady							();
	}


	/// <summary>
	/// Removing the handler before adding it keeps exactly one subscription even if this runs more
	/// than once; removing a delegate that is not subscribed does nothing. It then clears the
	/// loading flag and reports Complete 0.5 s later.
	/// </summary>
	public void ModelReady()
	{
		Debuger.Log("ModelReady :"+machineModel);
		Common.MainVC.eventStatusChanged			-= HandleStatusChange;
		Common.MainVC.eventStatusChanged			+= HandleStatusChange;
		
		if (eventMachineLoadComplete != null)
			eventMachineLoadComplete				(this, new CommonEventArgs(machineModel));
		isLoadNewModel								=	false;
		ActivePlayStopButton						(true);
		StartCoroutine(WaitAndAutoRotation());
	}

	IEnumerator WaitAndAutoRotation()
	{
		yield		return	new WaitForSeconds(0.5f);
		SendMessageMgr.Instance.LoadModelStatus(SendMessageMgr.LoadModelEnum.Complete, 1f);
	}
	#endregion

	/// <summary>
	/// Written by ExecChangeStatus; the other methods read the status from MainViewController
	/// instead.
	/// </summary>
	StatusEnum	currentStatus							=	StatusEnum.Main;
	#region func

	protected ResetMoveCompleteType callbackResetMoveComplete;

	public delegate void ResetMoveCompleteType();

	
	//OpenShell control
	private bool		isCurrentTurnOffShell				=	false;
	/// <summary>
	/// Shown only when some feature spot has mode 1, and hidden on every status change.
	/// </summary>
	public	GameObject			tagOutShellSwitch;
	[SerializeField]
	private GameObject						tagGameObjectRoot;
	[SerializeField]
	private GameObject						inSideSpots;
	[SerializeField]
	private GameObject						outSideSpots;

	private void SetFeatureShellSwitch(bool sw)
	{
		tagOutShellSwitch.SetActive(sw);
	}


	/// <summary>
	/// Ignores events other than StatusChange; the sender is cast to MainViewController, so events
	/// from other senders would throw here.
	/// </summary>
	void HandleStatusChange(object sender, CommonEventArgs e)
	{
		if (e.EventType != CommonEventArgs.PelrovelEvent.StatusChange)
			return;
		
		StatusEnum 		cntStatus			=	((MainViewController)sender).CurrentStatus;
		Debuger.Log("HandleStatusChange(" + e.Message + "):" + cntStatus);
		ExecChangeStatus(cntStatus);

	}
	
	GameObject selectedSpot;
	/// <summary>
	/// 狀態改變的時候呼叫的方法
	/// </summary>
	/// <param name="status"></param>
	private void ExecChangeStatus(StatusEnum status)
	{
		statusLabel.text									=	status.ToString();
		SmoothRotation			smRotation					=	machineObj.GetComponent<SmoothRotation>();
		isCurrentTurnOffShell								=	false;
		SetFeatureShellSwitch								(false);
		selectedSpot										=	null;
		if(idleRotationFn != null){
			StopCoroutine(idleRotationFn);
			idleRotationFn									=	null;
		}
		
		spotChildEditorGO.SetActive							(false);

		
		currentStatus										=	status;
		switch (status)
		{
		// Re-running ChangeCameraSetting also restores the yMaxLimit that Feature set to 0.
		case StatusEnum.Main:			//一般狀態的照相
			ResetMoveObjPosition							();
			TrunModelLight									(false);
			if (modelCamera != null)
				modelCamera.enabled							=	false;
			MainViewController.Instance.defaultControl.enabled	=	true;
			smRotation.useInteractive						=	true;
			AnimateController.Instance.PlayIdle				();
			DestroySpots									();
			if(isUseToonShader)
				SetToonShader								();
			ChangeCameraSetting								();
			ActivePlayStopButton							(true);
			break;
		// The icon is forced to stop and "play" is sent without asking isPlaying.
		// currentModelAnimator must be set here, or enabling it throws.
		case StatusEnum.Animation:		//摺疊動畫狀態的照相
			TrunModelLight									(true);
			if (modelCamera != null)
				modelCamera.enabled							=	true;
			AnimateController.Instance.currentModelAnimator.enabled	=	true;
			MainViewController.Instance.defaultControl.enabled	=	false;
			smRotation.useInteractive						=	false;
			DestroySpots									();
			if(isUseToonShader)
				ResetShader									();
			ActivePlayStopButton							(true);
			animateControllerButton.image.sprite			=	stopSprite;
			SendMessageMgr.Instance.PlayStopStatusChange	("play");
			break;
		case StatusEnum.Feature:		//feature狀態的照相
			TrunModelLight									(false);
			if (modelCamera != null)
				modelCamera.enabled							=	false;
			MainViewController.Instance.defaultControl.enabled	=	true;
			AnimateController.Instance.PlayIdle				();
			smRotation.useInteractive						=	true;
			// A yMaxLimit of 0 caps how far the orbit camera can move vertically while spots are
			// shown.
			dragMouse.yMaxLimit								=	0;
			// iTween calls ShowFeatureSpots on this GameObject after the 0.3 s rotation, so spots
			// are built only once the pose is reset.
			ResetMoveObjPosition							("ShowFeatureSpots");
			if(isUseToonShader)
				ResetShader									();
			ActivePlayStopButton							(true);
			break;
		default:
			// Removes SmoothRotation from machineObj for any status not handled above.
			Destroy											(machineObj.GetComponent<SmoothRotation>());
			break;
		}
		Time.timeScale										=	1;
	}
	#endregion


	#region event handler
	
	void HandleLanguaged(object sender, CommonEventArgs e)
	{
		Debug.Log("HandleLanguaged");
		UpdateTextUI ();
	}
	
	List<string>		missLanguage			=	new List<string>();
	/// <summary>
	/// Works on every TextMesh under this GameObject, including inactive ones, and looks up each
	/// mesh by its object name. A null value adds the key to missLanguage. A literal backslash-n
	/// becomes a real newline. A negative align or a zero font_size falls back to the captured
	/// default. Example: align -1 and font_size 0 take both values from textDefaultData.
	/// </summary>
	void UpdateTextUI()
	{
		missLanguage.Clear();
		texts 										=	gameObject.GetComponentsInChildren<TextMesh>(true);
                                                           
		if (textDefaultData.Count == 0)
		{
			foreach (TextMesh item in texts)
			{
				Pelrovel.AnimateLanguageDataStruct aAnimateLanguageData	=	new Pelrovel.AnimateLanguageDataStruct();
				aAnimateLanguageData.font_size		=	item.fontSize;
				aAnimateLanguageData.align			=	(int)item.alignment;
				aAnimateLanguageData.key_value		=	item.gameObject.name;
				aAnimateLanguageData.value_text		=	item.text;
				textDefaultData[item.gameObject.name]	=	aAnimateLanguageData;
			}
		}
		
		int					cnt						=	0;
		foreach (TextMesh item in texts)
		{
			if( item.gameObject.name != string.Empty)
			{
				string								key_val		=	item.gameObject.name;
				Pelrovel.AnimateLanguageDataStruct		aAnimateLanguageData	=	ConfigureManager.Instance.GetAlongLang(key_val);
				string								text	=	aAnimateLanguageData.value_text;
				if(text == null){
					missLanguage.Add(key_val);
				}else{
					if(text == string.Empty){
						Debuger.LogWarning("Key:[" + key_val + "] value is Empty.");
					}
					text = text.Replace("\\n", "\n");
					Debuger.Log(key_val+", value_text:"+text);
				}
				TextMesh			txmsh	=	item.GetComponent<TextMesh>();
				if (txmsh != null && !string.IsNullOrEmpty(text))
				{
					cnt	++;
					if (aAnimateLanguageData.align >= 0)
					{
						txmsh.alignment		=	(TextAlignment)aAnimateLanguageData.align;
					}else if (textDefaultData.ContainsKey(key_val))
					{
						txmsh.alignment		=	(TextAlignment)textDefaultData[key_val].align;
					}
					if (aAnimateLanguageData.font_size > 0)
					{
						txmsh.fontSize		=	aAnimateLanguageData.font_size;
					}else if (textDefaultData.ContainsKey(key_val))
					{
						txmsh.fontSize		=	textDefaultData[key_val].font_size;
					}
					txmsh.text 				=	text;
					
					Debuger.Log("<"+key_val+">" + "換:" + text);
				}else{
					// Reached when the mesh was not updated; a Text component on the same object
					// gets the translated string instead.
					Text	txt				=	item.GetComponent<Text>();
					if ((txt != null) && !string.IsNullOrEmpty(text))
					{
						cnt	++;
						txt.text			=	text;
					}
				}
			}
		}
		
		if(cnt == 0){
			Debuger.LogWarning("沒有半個文字換語言？");
		}else{
			Debuger.Log("一共換了" + cnt + "個文字");
		}


		// Missing keys are reported to the user only while Debuger logging is enabled.
		if (missLanguage.Count > 0)
		{
			string		theMissLanguageStr	=	string.Join(",", missLanguage.ToArray());
			missLanguage.Clear();
			if(Debuger.EnableLog)
				Common.NoticeWarning("有以下的語系沒有更換到:"+theMissLanguageStr);
		}
	}

	void ResetMoveObjPosition()
	{
		ResetMoveObjPosition(string.Empty);
	}

	/// <summary>
	/// The position snaps back at once, while the rotation tweens to the initial angles over 0.3 s.
	/// The callback string is the method iTween calls on this GameObject when the tween ends.
	/// </summary>
	void ResetMoveObjPosition(string callback)
	{
		machineObj.transform.position				=	_initPosition;
		dragMouse.resetting							=	true;
		
		iTween.RotateTo(machineObj, iTween.Hash("oncompletetarget", this.gameObject,
		                                        "oncomplete", callback,
		                                        "rotation", new Vector3(_initRotate.eulerAngles.x, _initRotate.eulerAngles.y, _initRotate.eulerAngles.z),
		                                        "time", 0.3f));
	}
	#endregion
	
	#region spot
	public GameObject					spotEditPanel;
	/// <summary>
	/// Destroys the spot objects and empties all three lists so none of them keeps destroyed
	/// objects.
	/// </summary>
	void DestroySpots()
	{
		foreach(GameObject spot in spotList){
			Destroy(spot);
		}
		inside.Clear();
		outside.Clear();
		spotList.Clear();
	}

	/// <summary>
	/// Set by EventHandleMachineChange when any spot in the new machine's data has mode 0.
	/// </summary>
	bool isTwoTagType = false;
	/// <summary>
	/// Outside Feature it warns and returns the state unchanged. Otherwise it toggles the shell
	/// between open and closed, showing inside spots when open and outside spots when closed,
	/// replays the pop-in, and returns the new state.
	/// </summary>
	public bool SwitchModeShowFeature()
	{
		if(MainViewController.Instance.CurrentStatus != StatusEnum.Feature){
			Common.NoticeWarning("Your Status != Feature");
			return isCurrentTurnOffShell;
		}
		print("isCurrentTurnOffShell:" + isCurrentTurnOffShell);
		if(!isCurrentTurnOffShell){	//打開外殼
			AnimateController.Instance.PlayOpenShell	();
			isCurrentTurnOffShell						=	true;
			inSideSpots.SetActive(true);
			outSideSpots.SetActive(false);
			Debuger.Log					("OpenShell success:");
		}else{							//閉合外殼
			AnimateController.Instance.PlayIdle			();
			isCurrentTurnOffShell						=	false;
			inSideSpots.SetActive(false);
			outSideSpots.SetActive(true);
			Debuger.Log					("Idle success:");
		}
		ShowSpotAnimate									();
		return isCurrentTurnOffShell;
	}
	
	/// <summary>
	/// Rebuilds all spots from the feature data. Mode 0 goes under inSideSpots and any other mode
	/// under outSideSpots, and the shell switch appears if any spot has mode 1. The visible group
	/// then follows the current shell state.
	/// </summary>
	public void ShowFeatureSpots(){

		Debuger.Log							("ShowFeatureSpots");
		DestroySpots						();
		FeatureInfoStruct	featureInfo		=	ConfigureManager.Instance.initData.machine_data.feature_info;
		int spotCnt = featureInfo.spots.Length;
		for(int i=0;i<spotCnt;i++){
			if(featureInfo.spots[i].mode == 1){
				SetFeatureShellSwitch(true);
				break;
			}
		}
		for(int i=0;i<spotCnt;i++){
			SpotsStruct			theCurrentSpot				=	featureInfo.spots[i];
			{
				GameObject			go						=	Instantiate(spotObject);
				go.tag										=	"Spot";
				SpotObj				spot					=	go.GetComponent<SpotObj>();
				go					.name					=	theCurrentSpot.id;
				spot				.spotInfo				=	theCurrentSpot;
				if (theCurrentSpot.mode == 0){
					go.transform.SetParent					(inSideSpots.transform, false);
					inside.Add								(go);
				}else{
					go.transform.SetParent					(outSideSpots.transform, false);
					outside.Add								(go);
				}
				spot.EventClickedHandler					+=	Spot_ClickedHandler;
				go					.transform.localScale	=	theCurrentSpot.scaleSize;
				go					.transform.localPosition=	theCurrentSpot.position;
				spotList.Add									(go);
				
			}
		}
		if(isCurrentTurnOffShell){
			inSideSpots.SetActive(true);
			outSideSpots.SetActive(false);
		}else{
			inSideSpots.SetActive(false);
			outSideSpots.SetActive(true);
		}
		ShowSpotAnimate();
	}

	/// <summary>
	/// Scales the visible group up from zero in a stagger. Inside spots start at 0.3 s plus 0.05 s
	/// each (the third, i = 2, at 0.4 s); outside spots start at 0, 0.05, 0.10 s and so on.
	/// </summary>
	private void ShowSpotAnimate(){
		List<GameObject>			colls			=	inSideSpots.activeSelf ? inside : outside;
		float delayTime								=	inSideSpots.activeSelf ? 0.3f : 0;
		for(int i=0;i<colls.Count;i++){
			iTween.ScaleFrom(colls[i], iTween.Hash("scale", Vector3.zero, "delay", delayTime + i * 0.05f, "time", 0.3f));
		}
	}
	
	/// <summary>
	/// Any click stops auto-rotation. Clicking the selected spot again does nothing, and clicking
	/// another spot resets the previous one. In editor mode or on the macOS player, the clicked
	/// spot's data is looked up in spotsDict by e.Message, which throws if the key is absent.
	/// </summary>
	private void Spot_ClickedHandler(object sender, CommonEventArgs e)
	{
		machineObj.GetComponent<SmoothRotation>().autoRotation	=	false;
		if (selectedSpot != null)
		{
			if (selectedSpot == (sender as GameObject))
			{
				Debuger.Log("Click Spot Same!!!");
				return;
			}else{
				selectedSpot.GetComponent<SpotObj>().ResetSpot();
				selectedSpot				=	null;
			}
		}
		selectedSpot							=	sender as GameObject;
		Debuger.Log("Spot_ClickedHandler: selectedSpot = null");
		if(ConfigureManager.Instance.isEditorMode || Application.platform == RuntimePlatform.OSXPlayer)
		{
			SpotPositionController		ctrl					=	spotEditPanel.GetComponentInChildren<SpotPositionController>();
			ctrl.selectedSpot									=	ConfigureManager.Instance.spotsDict[e.Message];
			ctrl.displayObj										=	selectedSpot;
		}
		
	}

	/// <summary>
	/// Builds a draggable, resizable dialog using this component's theme fields. Button clicks do
	/// not close it, and it is destroyed once closed.
	/// </summary>
	public void ShowContentWindow(string title, string text)
	{
		uDialog
			.NewDialog("uDialog_Default")
				.SetThemeImageSet(ImageSet) // change outline and window images. 
				.SetColorScheme(ColorScheme)
				.SetOutlineMode(OutlineMode)
				.SetContentText(text)
				.SetContentTextEffect(UI.Dialogs.eTextEffect.Outline)
				.SetContentFontSize(10, 22)
				.SetButtonFontSize(10, 14)
				.SetButtonSize(150,64)
				.SetTitleText(title, false)
				.SetDimensions(400,300)
				.SetAllowDragging(true, false)
				.SetResizeable(true, true, false)
				.SetMinSize(200,150)
				.SetDestroyAfterClose(true)
			.SetCloseWhenAnyButtonClicked(false);	
	}

	public	void	PopSpotComplete(int idx){

	}

	/// <summary>
	/// Resets every clicked spot except the one whose name matches; spot names are the spot ids set
	/// in ShowFeatureSpots.
	/// </summary>
	public	void	ResetAllSpots(string excludeName){
		print("ResetAllSpots:"+excludeName);
		for(int i=0;i<spotList.Count;i++){
			SpotObj aSpot	=	spotList[i].GetComponent<SpotObj>();
			if (aSpot.IsClicked && aSpot.name != excludeName){
				aSpot.ResetSpot();
			}
		}
	}
	#endregion
	#region saveData
	List<GameObject>		inside					=	new List<GameObject>();
	List<GameObject>		outside					=	new List<GameObject>();

	/// <summary>
	/// Records whether the new machine has any mode 0 spot, then starts loading its model and logo.
	/// </summary>
	void EventHandleMachineChange (object sender, CommonEventArgs e)
	{
		FeatureInfoStruct	featureInfo		=	ConfigureManager.Instance.initData.machine_data.feature_info;
		isTwoTagType						=	false;
		SpotsStruct[]		spotInfo		=	featureInfo.spots;
		foreach(SpotsStruct item in spotInfo){
			if(item.mode == 0){
				isTwoTagType				=	true;
				break;
			}
		}
		StartLoadConfigDataModel();
	}

	/// <summary>
	/// Writes the live state back into ConfigureManager's initData and returns it. machine_id is
	/// the model name without "(Clone)", e.g. "Pump(Clone)" gives "Pump". Logo and asset path are
	/// blanked. Spots follow spotsDict's enumeration order, and clips come from the model's
	/// animators, falling back to the existing clips when none are found.
	/// </summary>
	public	InitData	LoadCurrentMachineData()
	{
	
		InitData id												=	ConfigureManager.Instance.initData;
		MachineData				machine_data					=	ConfigureManager.Instance.initData.machine_data;
		machine_data.machine_id									=	Regex.Replace(machineModel.name, @"\(Clone\)", string.Empty);
		// camera

		machine_data.init_config.camera_setting.camera_offset	=	new Vector2(dragMouse.cameraOffsetX, dragMouse.cameraOffsetY);
		DistanceStruct distance									=	new DistanceStruct(dragMouse.distanceMin, dragMouse.distanceMax, dragMouse.distance);
		machine_data.init_config.camera_setting.distance		=	distance;
		machine_data.init_config.camera_setting.move_speed		=	new Vector2(dragMouse.xSpeed, dragMouse.ySpeed);
		machine_data.init_config.camera_setting.rotation_axis	=	new Vector2(dragMouse.rotationXAxis, dragMouse.rotationYAxis);

		machine_data.init_config.camera_setting.y_axis_limit	=	new YAxisLimitStruct(dragMouse.yMinLimit, dragMouse.yMaxLimit);
		machine_data.init_config.logo_image						=	string.Empty;
		machine_data.init_config.model_asset_path_url			=	string.Empty;
		AnimateLanguageStruct	animate_language				=	Get3DModelTextData();
		machine_data.animate_language							=	animate_language;
		
		machine_data.feature_info								=	new FeatureInfoStruct();
		SpotsStruct[]	spots									=	new SpotsStruct[ConfigureManager.Instance.spotsDict.Count];
		int				idx										=	0;
		foreach(KeyValuePair<string, SpotsStruct> spot in ConfigureManager.Instance.spotsDict)
		{
			spots[idx].id										=	spot.Key;
			spots[idx].position									=	spot.Value.position;
			spots[idx].scaleSize								=	spot.Value.scaleSize;
			spots[idx].mode										=	spot.Value.mode;
			idx++;
		}
		machine_data.feature_info.spots				=	spots;

		List<AnimateController.AnimatorInfoStruct> aniList	=	AnimateController.GetAnimatorInfo(machineModel);
		machine_data.clips							=	new ClipsStruct[aniList.Count];
		for(int i=0;i<aniList.Count;i++){
			AnimateController.AnimatorInfoStruct aAnimatorInfoStruct	=	aniList[i];
			machine_data.clips[i].kind				=	"Animation";
			machine_data.clips[i].clips_name		=	aAnimatorInfoStruct.clipName;
		}

		//沒有取到值
		if (machine_data.clips.Length == 0)
		{	//恢復舊的動畫資料
			machine_data.clips	=	ConfigureManager.Instance.initData.machine_data.clips;
		}

		id.machine_data										=	machine_data;
        
        return id;
    }

	/// <summary>
	/// Captures the current model texts as "en" data. The array has one slot per TextMesh, and
	/// slots for unnamed meshes keep default values. Alignment is stored as Left 0, Center 1 and
	/// Right 2, and a literal backslash-n is stored as a real newline.
	/// </summary>
	AnimateLanguageStruct Get3DModelTextData()
	{
		Dictionary<string, string>aTextDict					=	new Dictionary<string, string>();
		AnimateLanguageStruct								animateLanguageData	=	new AnimateLanguageStruct();
		animateLanguageData.lang_id							=	"en";
		TextMesh[]				meshTexts					=	machineModel.GetComponentsInChildren<TextMesh>(true);
		animateLanguageData.lang_data 						=	new AnimateLanguageDataStruct[meshTexts.Length];
		for(int i=0;i<meshTexts.Length;i++)
		{
			TextMesh										item		=	meshTexts[i];
			if(item.gameObject.name != string.Empty){
				string			key_val						=	item.gameObject.name;
				string			text						=	item.text.Replace("\\n", "\n");
				aTextDict[key_val]							=	text;
				switch(item.alignment){
					case TextAlignment.Left:	animateLanguageData.lang_data[i].align	=	0;		break;
					case TextAlignment.Center:	animateLanguageData.lang_data[i].align	=	1;		break;
					case TextAlignment.Right:	animateLanguageData.lang_data[i].align	=	2;		break;
				}
				animateLanguageData.lang_data[i].font_size	=	item.fontSize;
				animateLanguageData.lang_data[i].key_value	=	key_val;
				animateLanguageData.lang_data[i].value_text	=	text;
			}
		}
		return										animateLanguageData;
	}

	#endregion

	#endregion
}
