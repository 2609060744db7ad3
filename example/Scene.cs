// The engine's part of the start: builds the viewer's scene as objects, filling the serialized
// references that the scene file would, and runs the host's input lines against it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UI.Dialogs;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds no state of its own: Execute finds every target by object name with GameObject.Find, so
/// Build must have made the scene before any line runs.
/// </summary>
public static class Scene
{
    /// <summary>Seconds that pass after each line, so that loads and tweens finish.</summary>
    public const float LineTime = 2;

    /// <summary>Builds the scene with asset paths under root (the repo), loads it and runs its first frame.</summary>
    public static void Build(string root, string persistentDataPath)
    {
        Host.Reset();
        // Asset paths point at example/Data under root, and Main passes the current directory, so
        // the program has to be started from the repository's top folder.
        Host.SetPaths(Path.Combine(root, "example", "Data"), persistentDataPath);

        // The MainCamera tag lets Camera.main find this camera, since Camera.main takes only an
        // enabled camera with that tag.
        GameObject cameraGo = new GameObject("Main Camera") { tag = "MainCamera" };
        Camera camera = cameraGo.AddComponent<Camera>();
        DragMouseOrbit orbit = cameraGo.AddComponent<DragMouseOrbit>();
        cameraGo.AddComponent<ScreenSpaceAmbientOcclusion>().enabled = false;
        Light light = new GameObject("Directional Light").AddComponent<Light>();

        // These object names are the first words of input lines, so renaming an object here breaks
        // every line that calls it.
        new GameObject("Communication").AddComponent<RcvExtenalMessage>();
        new GameObject("SendMessageMgr").AddComponent<SendMessageMgr>();
        new GameObject("ConfigureManager").AddComponent<ConfigureManager>();
        new GameObject("AnimateController").AddComponent<AnimateController>();
        new GameObject("ButtonMgr").AddComponent<ButtonMgrCom>();
        new GameObject("Behaviour").AddComponent<Behaviour>();
        Ui<Text>("SpeedLabel", null).text = "FAST";

        Image loadingPanel = Ui<Image>("LoadingPanel", null);
        LoadManager loadMgr = new GameObject("LoadMgr").AddComponent<LoadManager>();
        // The logo is made a child of the loading panel, so it belongs to the panel object that
        // LoadManager is given.
        loadMgr.loadingPanel = loadingPanel.gameObject;
        loadMgr.logoImage = Ui<Image>("Logo", loadingPanel.transform);

        GameObject mainViewGo = new GameObject("MainView");
        GameObject machineObj = Child("machineObj", mainViewGo);
        machineObj.AddComponent<SmoothRotation>();
        GameObject tagRoot = Child("TagRoot", mainViewGo);
        GameObject spot = new GameObject("Spot");
        spot.AddComponent<SpotObj>();
        Host.MakeAsset(spot);

        GameObject editPanel = new GameObject("SpotEditPanel");
        SpotPositionController editor = Child("SpotPositionController", editPanel).AddComponent<SpotPositionController>();
        editor.idText = Ui<Text>("SpotId", editor.transform);
        editor.posX = Slider("posX", editor.transform);
        editor.posY = Slider("posY", editor.transform);
        editor.posZ = Slider("posZ", editor.transform);
        editor.scale = Slider("scale", editor.transform);

        MainView mainView = mainViewGo.AddComponent<MainView>();
        // Set reaches private fields by name, so a misspelt field name makes GetField give null
        // and the build stop with an exception.
        Set(mainView, "statusLabel", Ui<Text>("StatusLabel", null));
        Set(mainView, "machineObj", machineObj);
        Set(mainView, "testCubeModel", Child("TestCube", mainViewGo));
        Set(mainView, "tagGameObjectRoot", tagRoot);
        Set(mainView, "inSideSpots", Child("InsideSpots", tagRoot));
        Set(mainView, "outSideSpots", Child("OutsideSpots", tagRoot));
        mainView.spotObject = spot;
        mainView.animateControllerButton = Ui<Button>("PlayStopButton", null);
        mainView.animateControllerButton.gameObject.AddComponent<Image>();
        mainView.featureButton = Ui<Button>("FeatureButton", null);
        mainView.spotChildEditorGO = Child("SpotEditorTools", editPanel);
        mainView.tagOutShellSwitch = Ui<Button>("ShellSwitch", null).gameObject;
        mainView.spotEditPanel = editPanel;
        mainView.dragMouse = orbit;
        mainView.playSprite = new Sprite { name = "Play" };
        mainView.stopSprite = new Sprite { name = "Stop" };
        mainView.toonShader = Shader.Find("Toon");

        MainViewController controller = new GameObject("MainController").AddComponent<MainViewController>();
        controller.defaultControl = camera;
        controller.defalutLight = light;
        controller.NotificationPanel = new GameObject("NotificationPanel").AddComponent<uDialog_NotificationPanel>();
        Set(controller, "mainView", mainView);
        Set(controller, "debug_Panel_Buttons", new GameObject("DebugPanel"));

        Host.Load();
        Host.Frame();
    }

    /// <summary>
    /// Runs one input line: "ObjectName Method [argument]" (a UnitySendMessage call or a scene
    /// button's), or "wait seconds", "drag x1 y1 x2 y2", "wheel amount", "key name", "touches count",
    /// "lang key". Then time passes (LineTime).
    /// </summary>
    public static void Execute(string line)
    {
        // Splitting on a single space with at most three parts keeps the argument whole:
        // "SendMessageMgr Send a b c" gives the object "SendMessageMgr", the method "Send" and the
        // argument "a b c".
        line = line.Trim();
        // Blank lines and lines starting with # are skipped, and no time passes for them.
        if (line == string.Empty || line.StartsWith("#"))
            return;
        string[] parts = line.Split(new[] { ' ' }, 3);
        string arg = parts.Length > 2 ? parts[2] : string.Empty;
        switch (parts[0])
        {
            case "wait":
                // A wait returns here, so only its own seconds pass and LineTime is not added.
                Host.Run(Number(parts[1]));
                return;
            case "drag":
                // The whole line is split again so that all four numbers are read: "drag 0 0 100
                // 50" drags from (0, 0) to (100, 50); fewer than four numbers throws an index
                // error.
                float[] p = line.Split(' ').Skip(1).Select(Number).ToArray();
                Host.Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]), 10);
                break;
            case "wheel":
                Host.Scroll(Number(parts[1]));
                break;
            case "key":
                Host.PressKey(parts[1]);
                break;
            case "touches":
                // Touch i sits at (100 * i, 100) in the Began phase: "touches 2" gives touches at
                // (0, 100) and (100, 100), and "touches 0" gives none.
                Host.SetTouches(Enumerable.Range(0, int.Parse(parts[1])).Select(i => new Touch(i, new Vector2(100 * i, 100), TouchPhase.Began)).ToArray());
                break;
            case "lang":
                // The lambda returns null so that it has the same shape as the Invoke call that
                // Call passes to Guard.
                Host.Guard(() => { Console.WriteLine("Lang " + parts[1] + " = " + Common.Lang(parts[1])); return null; });
                break;
            default:
                // A one-word line passes an empty method name, which no method has, so Call
                // reports that nothing was found.
                Call(parts[0], parts.Length > 1 ? parts[1] : string.Empty, arg);
                break;
        }
        // Every line except wait and the skipped lines is followed by LineTime seconds, so any
        // load or tween it starts can finish before the next line.
        Host.Run(LineTime);
    }

    static void Call(string objectName, string method, string arg)
    {
        GameObject go = GameObject.Find(objectName);
        MethodInfo m = null;
        // Only components on the named object itself count, including inactive ones. The first
        // component whose type has an instance method of that name with at most one parameter,
        // public or not, is chosen. m is assigned inside the predicate, so afterwards it holds
        // that method of the chosen component.
        Component target = go == null ? null : go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == go)
            .FirstOrDefault(c => (m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1)) != null);
        // target is null both when no object has that name and when none of its components has
        // such a method.
        if (target == null)
        {
            Console.WriteLine("No " + objectName + "." + method + " in the scene");
            return;
        }
        ParameterInfo[] ps = m.GetParameters();
        // A parameterless method is invoked with null arguments; a method with one parameter gets
        // the line's argument converted to that parameter's type.
        object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
        Host.Guard(() => m.Invoke(target, args));
    }

    /// <summary>A line's argument as the method takes it; a component is found by its object's name.</summary>
    static object Convert(string arg, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type))
            return GameObject.Find(arg).GetComponent(type);
        if (type == typeof(string))
            return arg;
        // The invariant culture makes "1.5" parse as one and a half on any machine; text that does
        // not fit the type, such as an empty argument for an int, throws.
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Parsed with the invariant culture, so a dot is always the decimal separator.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local position at zero under its parent, so the world
        // position is not carried over.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Ui<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // A null parent leaves the UI object at the root of the scene.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static SliderComponent Slider(string name, Transform parent)
    {
        SliderComponent slider = Ui<SliderComponent>(name, parent);
        // SliderComponent.SetValue writes through this field, so each editor slider needs a Slider
        // on the same object.
        slider.slider = slider.gameObject.AddComponent<Slider>();
        return slider;
    }

    static void Set(object target, string field, object value)
    {
        // Only non-public instance fields are searched, so Set cannot fill a public field; a name
        // that is not found makes GetField return null and SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
