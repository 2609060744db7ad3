/*
 * xUnit tests that drive the viewer scene through helpers of the Viewer base class: LoadSample,
 * Send and Scene.Execute issue the app's commands, Host.Frame and Host.Run advance the scene, and
 * Statuses, Commands, Notifications and Host.Exceptions expose what the app reported back. Most
 * tests load the sample machine first, then assert on scene objects, on component state and on the
 * reported statuses in order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>The Android app's commands and other calls.</summary>
public class CommandTests : Viewer
{
    /// <summary>
    /// The first renderer under the model, inactive ones included, so it is found whatever the
    /// current status hides; indexing throws if the model has no renderer.
    /// </summary>
    static Renderer Body { get { return Model.GetComponentsInChildren<Renderer>(true)[0]; } }

    [Fact]
    public void InitDataLoadsTheModelWithItsCameraSettings()
    {
        LoadSample();
        Assert.Equal("SampleMachine(Clone)", Model.name);
        Assert.Equal("machineObj", Model.transform.parent.gameObject.name);
        Assert.Equal(new[] { "Loading", "Complete" }, Statuses("LoadModelStatus"));
        DragMouseOrbit orbit = Camera.main.GetComponent<DragMouseOrbit>();
        Assert.Equal(6, orbit.distance);
        Assert.Equal(60, orbit.yMaxLimit);
        Assert.Equal(Model.transform, orbit.target);
        // The third argument is a precision of three decimals, since the angle is read back from a
        // float rotation.
        Assert.Equal(30, GameObject.Find("TagRoot").transform.eulerAngles.y, 3);
        Assert.Equal(40, MainViewController.Instance.modelCamera.fieldOfView);
        Assert.Equal(new[] { "spot1", "spot2" }, ConfigureManager.Instance.spotsDict.Keys.ToArray());
        Assert.True(ConfigureManager.Instance.isEditorMode);
        // Checks that the whole load logged no exception, which the other asserts would not catch.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SecondInitDataReplacesTheModel()
    {
        LoadSample();
        GameObject first = Model;
        LoadSample(line => line.Replace("SampleMachine", "OtherMachine"));
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see, so the first model must have been destroyed.
        Assert.True(first == null);
        Assert.Equal("OtherMachine(Clone)", Model.name);
        // Exactly one Animator under machineObj shows that the old model was not kept beside the
        // new one.
        Assert.Single(GameObject.Find("machineObj").GetComponentsInChildren<Animator>());

        RcvExtenalMessage communication = GameObject.Find("Communication").GetComponent<RcvExtenalMessage>();
        // A limit of 3 keeps everything after the second space in one piece, so a payload that
        // contains spaces reaches ReceiveExternalMethod unchanged.
        string initData = SessionLine("InitData").Split(new[] { ' ' }, 3)[2];
        communication.ReceiveExternalMethod(initData);
        // The second identical InitData arrives 0.2 seconds into the first load, so the two loads
        // overlap; the Single check below shows that they still leave one model.
        Host.Run(0.2f);
        communication.ReceiveExternalMethod(initData);
        Host.Run(2);
        Assert.Single(GameObject.Find("machineObj").GetComponentsInChildren<Animator>());
    }

    [Fact]
    public void ALoadStopsTheLoadBeforeIt()
    {
        LoadManager loader = GameObject.Find("LoadMgr").GetComponent<LoadManager>();
        List<string> loaded = new List<string>();
        LoadManager.Callback callback = go => loaded.Add(go.name);
        loader.StartLoadAssetBunlde("example/Data/Machines/sample.asset", callback);
        Host.Frame();
        // The second load starts one frame after the first, while the first is still running.
        loader.StartLoadAssetBunlde("example/Data/Machines/sample.asset", callback);
        Host.Run(1);
        // One entry per call is expected, and both carry the loaded object's name.
        Assert.Equal(new[] { "SampleMachine", "SampleMachine" }, loaded);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InitDataOfAModelWithoutACameraCompletes()
    {
        string file = Path.Combine(Persistent, "no-camera.asset");
        Directory.CreateDirectory(Persistent);
        // Writes a copy of the sample asset under Persistent with every line mentioning
        // ModelCamera removed; LoadSample then points InitData at this copy.
        File.WriteAllLines(file, File.ReadAllLines(Path.Combine(Root, "example", "Data", "Machines", "sample.asset")).Where(l => !l.Contains("ModelCamera")));
        LoadSample(line => line.Replace("example/Data/Machines/sample.asset", file));
        Assert.Equal(new[] { "Loading", "Complete" }, Statuses("LoadModelStatus"));
        // Switching through Feature, Animation and Main must work on this model too, which the
        // exception check below confirms.
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        Assert.NotEmpty(GameObject.Find("TagRoot").GetComponentsInChildren<SpotObj>(true));
        Send("ChangeStatus", "{\"status\":\"Animation\"}");
        Send("ChangeStatus", "{\"status\":\"Main\"}");
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("example/Data/Machines/missing.asset")]
    [InlineData("example/Data/Machines/not-a-model.asset")]
    public void InitDataWithoutAModelFails(string path)
    {
        // Both a path with no file and a file that holds no model must end in Failed and leave no
        // model.
        LoadSample(line => line.Replace("example/Data/Machines/sample.asset", path));
        Assert.Equal(new[] { "Loading", "Failed" }, Statuses("LoadModelStatus"));
        Assert.True(Model == null);
    }

    [Fact]
    public void LanguageSetChangesTheModelTexts()
    {
        LoadSample();
        Assert.Equal("Sample machine", Model.GetComponentInChildren<TextMesh>().text);
        // Replays the recorded LanguageSet line through Scene.Execute rather than building a
        // payload with Send.
        Scene.Execute(SessionLine("LanguageSet"));
        TextMesh title = Model.GetComponentInChildren<TextMesh>();
        Assert.Equal("Beispielmaschine", title.text);
        Assert.Equal(36, title.fontSize);
        Assert.Equal(TextAlignment.Right, title.alignment);
        // A language with empty lang_data leaves the texts of the last language in place.
        Send("LanguageSet", "{\"animate_language\":{\"lang_id\":\"fr\",\"lang_data\":[]}}");
        Assert.Equal("Beispielmaschine", title.text);
    }

    [Fact]
    public void InitDataInAnotherLanguageTakesIt()
    {
        // Only the language id in InitData changes, so the current language becomes zh while the
        // title keeps its default text.
        LoadSample(line => line.Replace("\"lang_id\":\"en\"", "\"lang_id\":\"zh\""));
        Assert.Equal(new[] { "Loading", "Complete" }, Statuses("LoadModelStatus"));
        Assert.Equal("zh", ConfigureManager.Instance.CurrentLang);
        Assert.Equal("Sample machine", Model.GetComponentInChildren<TextMesh>().text);
    }

    [Fact]
    public void PrintScreenSavesUnderPersistentDataPath()
    {
        Send("PrintScreen", "{\"file_name\":\"shot.png\"}");
        Assert.True(File.Exists(Path.Combine(Persistent, "shot.png")));
        // After the folder is deleted, PrintScreen without a file name must not create it again.
        Directory.Delete(Persistent, true);
        Send("PrintScreen");
        Assert.False(Directory.Exists(Persistent));
    }

    [Fact]
    public void AnimateControlTurnsTheMachineInMain()
    {
        LoadSample();
        Transform machine = GameObject.Find("machineObj").transform;
        Send("AnimateControl", "{\"action\":\"play\"}");
        Quaternion before = machine.rotation;
        Host.Frame();
        // Any nonzero angle after one frame shows that play turns the machine; after stop the
        // angle over a frame must be exactly zero.
        Assert.True(Quaternion.Angle(before, machine.rotation) > 0);
        Assert.Equal("play", Statuses("PlayStopStatusChange").Last());
        Send("AnimateControl", "{\"action\":\"stop\"}");
        before = machine.rotation;
        Host.Frame();
        Assert.Equal(0, Quaternion.Angle(before, machine.rotation));
        Assert.Equal("stop", Statuses("PlayStopStatusChange").Last());
    }

    [Fact]
    public void AnimateControlPausesTheClipInAnimation()
    {
        LoadSample();
        Send("PlayClip", "{\"triggerName\":\"Fold\"}");
        Send("AnimateControl", "{\"action\":\"pause\"}");
        Animator animator = Model.GetComponent<Animator>();
        float paused = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // A full second of frames must leave normalizedTime unchanged while paused.
        Host.Run(1);
        Assert.Equal(paused, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Send("AnimateControl", "{\"action\":\"play\"}");
        // The time has already advanced by the time Send returns after play.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > paused);
    }

    [Fact]
    public void PlayClipPlaysInAnimationAndReturnsToIdle()
    {
        LoadSample();
        Send("PlayClip", "{\"triggerName\":\"Fold\"}");
        Assert.Equal(StatusEnum.Animation, MainViewController.Instance.CurrentStatus);
        Assert.True(MainViewController.Instance.modelCamera.enabled);
        Assert.True(Model.GetComponentInChildren<Light>().enabled);
        Assert.True(Model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fold"));
        // AnimationComplete must not be reported at once, only within the 4 seconds run below,
        // after which the state is back at Idle.
        Assert.DoesNotContain("AnimationComplete", Commands);
        Host.Run(4);
        Assert.Contains("AnimationComplete", Commands);
        Assert.Equal("stop", Statuses("PlayStopStatusChange").Last());
        Assert.True(Model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        // The OpenShell trigger is expected to leave the status at Main rather than switching to
        // Animation as Fold did.
        Send("PlayClip", "{\"triggerName\":\"OpenShell\"}");
        Assert.Equal(StatusEnum.Main, MainViewController.Instance.CurrentStatus);
    }

    [Fact]
    public void ChangeStatusToFeatureShowsTheSpots()
    {
        LoadSample();
        Transform machine = GameObject.Find("machineObj").transform;
        // Turning the machine 40 degrees first makes the check below show that entering Feature
        // resets its rotation to identity.
        machine.Rotate(0, 40, 0);
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        Assert.Equal("Feature", GameObject.Find("StatusLabel").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(0, Quaternion.Angle(Quaternion.identity, machine.rotation), 3);
        GameObject spot1 = GameObject.Find("spot1");
        Assert.Equal("OutsideSpots", spot1.transform.parent.gameObject.name);
        Assert.Equal(new Vector3(1, 1, 0), spot1.transform.localPosition);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), spot1.transform.localScale);
        // spot2 goes through the local Find because GameObject.Find returns only active objects,
        // and spot2 under InsideSpots is not active until the shell opens.
        Assert.Equal("InsideSpots", Find("spot2").transform.parent.gameObject.name);
        Assert.True(GameObject.Find("ShellSwitch") != null);
        Send("ChangeStatus", "{\"status\":\"Main\"}");
        // spot1 compares equal to null once destroyed, so leaving Feature removes the spots and
        // the shell switch.
        Assert.True(spot1 == null && GameObject.Find("ShellSwitch") == null);
    }

    static GameObject Find(string name)
    {
        // Searches under TagRoot including inactive objects; First throws if no object has the
        // name.
        return GameObject.Find("TagRoot").GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == name).gameObject;
    }

    [Fact]
    public void SwitchModeShowFeatureOpensAndClosesTheShell()
    {
        LoadSample();
        Send("SwitchModeShowFeature");
        // Outside Feature the command does nothing but post this warning.
        Assert.Contains("[Warning] Your Status != Feature", Notifications);
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        Animator animator = Model.GetComponent<Animator>();
        Send("SwitchModeShowFeature");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("OpenShell"));
        // Opening the shell shows the inside spot and hides the outside one; the next call closes
        // it and reverses both.
        Assert.True(GameObject.Find("spot2") != null && GameObject.Find("spot1") == null);
        Send("SwitchModeShowFeature");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.True(GameObject.Find("spot1") != null && GameObject.Find("spot2") == null);
    }

    [Fact]
    public void PlayVideoHandsThePathToThePlayer()
    {
        Send("PlayVideo", "{\"path\":\"movies/intro.mp4\"}");
        // Host.Movies records each path handed to the player, here only the one sent.
        Assert.Equal(new[] { "movies/intro.mp4" }, Host.Movies);
    }

    [Fact]
    public void ExitViewRemovesModelAndSpots()
    {
        LoadSample();
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        GameObject model = Model;
        Send("ExitView");
        Assert.True(model == null);
        Assert.Empty(GameObject.Find("TagRoot").GetComponentsInChildren<SpotObj>(true));
        // Clearing the sent messages lets the LoadModelStatus check below see the reload alone.
        Host.Sent.Clear();
        // Feature is requested while no model is loaded; the following load must still complete
        // and show spots.
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        LoadSample();
        Assert.Equal(new[] { "Loading", "Complete" }, Statuses("LoadModelStatus"));
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        Assert.NotEmpty(GameObject.Find("TagRoot").GetComponentsInChildren<SpotObj>(true));
    }

    [Fact]
    public void SwitchDebugTogglesThePanelAndLogging()
    {
        Scene.Execute("Communication SwitchDebug");
        Assert.True(GameObject.Find("DebugPanel") != null);
        // The first call also turns logging on; the second hides the panel, which GameObject.Find
        // then no longer returns.
        Assert.True(Debuger.EnableLog);
        Scene.Execute("Communication SwitchDebug");
        Assert.True(GameObject.Find("DebugPanel") == null);
    }

    [Fact]
    public void SetInteractiveStopsAndStartsTheOrbitCamera()
    {
        LoadSample();
        DragMouseOrbit orbit = Camera.main.GetComponent<DragMouseOrbit>();
        Scene.Execute("Communication SetInteractive 0");
        float angle = orbit.rotationYAxis;
        // With interaction off, a 200-pixel horizontal drag in 10 steps must leave the yaw
        // unchanged.
        Host.Drag(new Vector2(100, 100), new Vector2(300, 100), 10);
        Assert.Equal(angle, orbit.rotationYAxis);
        Scene.Execute("Communication SetInteractive 1");
        Host.Drag(new Vector2(100, 100), new Vector2(300, 100), 10);
        // The same drag with interaction on adds 40 degrees, that is 0.2 degrees per pixel over
        // the 200 pixels.
        Assert.Equal(angle + 40, orbit.rotationYAxis, 3);
    }

    [Fact]
    public void ToonShaderIsUsedInMainOnly()
    {
        // The setting is made before loading, so the model is built with it; Animation shows
        // Standard and Main brings Toon back.
        Scene.Execute("Communication SetToonShader 1");
        LoadSample();
        Assert.Equal("Toon", Body.material.shader.name);
        Send("ChangeStatus", "{\"status\":\"Animation\"}");
        Assert.Equal("Standard", Body.material.shader.name);
        Send("ChangeStatus", "{\"status\":\"Main\"}");
        Assert.Equal("Toon", Body.material.shader.name);
        Scene.Execute("Communication SetToonShader 0");
        // With the setting off, a fresh load uses Standard.
        LoadSample();
        Assert.Equal("Standard", Body.material.shader.name);
    }

    [Fact]
    public void SetQualityTogglesAmbientOcclusion()
    {
        ScreenSpaceAmbientOcclusion effect = Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>();
        // SetQuality takes no argument and toggles; the first call turns the effect on, so it
        // starts off.
        Scene.Execute("Communication SetQuality");
        Assert.True(effect.enabled);
        Scene.Execute("Communication SetQuality");
        Assert.False(effect.enabled);
    }

    [Fact]
    public void LangReadsTheMachineLanguageFile()
    {
        Scene.Execute("lang welcome");
        // Loading the machine data for sample supplies the language file that Common.Lang reads.
        Scene.Execute("ConfigureManager SetMachineData sample");
        Assert.Equal("Welcome", Common.Lang("welcome"));
        // A key absent from the file gives null.
        Assert.Null(Common.Lang("missing"));
    }
}
