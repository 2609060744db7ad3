/*
 * Tests drive the full example scene through text lines such as "object method args" passed to
 * Scene.Execute, and through external messages. Answers for file dialogs are queued through
 * Host.In. Most tests load the sample machine first, sometimes after rewriting its JSON lines.
 * They then check view status, sent commands, notifications and object state. Singletons such as
 * MainViewController, ConfigureManager and AnimateController carry state between the steps of a
 * test, so the order of commands inside each test matters.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UI.Dialogs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene buttons and panels, as lines on the example's input.</summary>
public class SceneTests : Viewer
{
    /// <summary>
    /// The machine is found by name each time it is read, so it reflects the object present at that
    /// moment.
    /// </summary>
    static SmoothRotation Machine { get { return GameObject.Find("machineObj").GetComponent<SmoothRotation>(); } }
    static GameObject PlayButton { get { return MainViewController.Instance.getMainView.animateControllerButton.gameObject; } }

    /// <summary>Answers the next file dialog with the given line.</summary>
    static void Answer(string line) { Host.In = new StringReader(line + "\n"); }

    [Theory]
    [InlineData(0, StatusEnum.Main)]
    [InlineData(1, StatusEnum.Animation)]
    [InlineData(2, StatusEnum.Feature)]
    [InlineData(7, StatusEnum.Main)]
    public void ChangeStatusButton(int page, StatusEnum status)
    {
        LoadSample();
        // Every case first switches to page 1, so a result of Main for page 0 or 7 shows a real
        // change back, not just the starting status. Page 7 matches no page and ends in Main.
        Scene.Execute("ButtonMgr ChangeStatus 1");
        Scene.Execute("ButtonMgr ChangeStatus " + page);
        Assert.Equal(status, MainViewController.Instance.CurrentStatus);
    }

    [Fact]
    public void SpeedSwitchTogglesTimeScaleAndLabel()
    {
        Text label = GameObject.Find("SpeedLabel").GetComponent<Text>();
        Scene.Execute("ButtonMgr SpeedSwitch SpeedLabel");
        // The first press sets time scale 3, and the second sets it back to 1. In both states the
        // label names the other speed.
        Assert.Equal(3, Time.timeScale);
        Assert.Equal("NORMAL SPEED", label.text);
        Scene.Execute("ButtonMgr SpeedSwitch SpeedLabel");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("FAST", label.text);
    }

    [Fact]
    public void CurrentMachineDataIsSavedAndBrowsedBack()
    {
        LoadSample();
        // The empty answer cancels the save, which must not raise any exception.
        Answer(string.Empty);
        Scene.Execute("ButtonMgr LoadCurrentMachineData");
        Assert.Empty(Host.Exceptions);
        string file = Path.Combine(Persistent, "saved.json");
        Directory.CreateDirectory(Persistent);
        Answer(file);
        Scene.Execute("ButtonMgr LoadCurrentMachineData");
        // The saved file holds a Command field and Data.machine_data. These contain the machine
        // id, camera distance, clip names in order, two spots and language entries.
        var saved = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(file));
        var machine = (Dictionary<string, object>)((Dictionary<string, object>)saved["Data"])["machine_data"];
        Assert.Equal("InitData", saved["Command"]);
        Assert.Equal("SampleMachine", machine["machine_id"]);
        var camera = (Dictionary<string, object>)((Dictionary<string, object>)machine["init_config"])["camera_setting"];
        Assert.Equal(6.0, ((Dictionary<string, object>)camera["distance"])["distance_best"]);
        Assert.Equal(new object[] { "Idle", "OpenShell", "Fold" }, ((List<object>)machine["clips"]).Select(c => ((Dictionary<string, object>)c)["clips_name"]));
        Assert.Equal(2, ((List<object>)((Dictionary<string, object>)machine["feature_info"])["spots"]).Count);
        var language = (Dictionary<string, object>)machine["animate_language"];
        Assert.Equal("en", language["lang_id"]);
        Assert.Equal("Sample machine", ((Dictionary<string, object>)((List<object>)language["lang_data"])[0])["value_text"]);

        // Language setup has to come before browsing the file back. Sent is cleared so that only
        // the load's own statuses are read afterwards.
        Scene.Execute(SessionLine("LanguageSet"));
        Host.Sent.Clear();
        Answer(file);
        Scene.Execute("ButtonMgr BrowserJsonFile");
        Assert.Equal("Loading", Statuses("LoadModelStatus").First());
        Assert.Equal("en", ConfigureManager.Instance.initData.machine_data.animate_language.lang_id);
        Assert.Equal(2, ConfigureManager.Instance.spotsDict.Count);
    }

    [Fact]
    public void CancelledBrowseRunsNothingAndTestDataWarns()
    {
        Answer(string.Empty);
        Scene.Execute("ButtonMgr BrowserJsonFile");
        // A cancelled browse must not start a model load at all.
        Assert.DoesNotContain("LoadModelStatus", Commands);
        Scene.Execute("ButtonMgr InputTestJsonData x");
        Assert.Contains("[Warning] Just Unity Editor Test", Notifications);
    }

    [Fact]
    public void SwitchDebugButtonTogglesThePanel()
    {
        Scene.Execute("ButtonMgr SwitchDebug");
        Assert.True(GameObject.Find("DebugPanel") != null);
        Scene.Execute("ButtonMgr SwitchDebug");
        Assert.True(GameObject.Find("DebugPanel") == null);
    }

    [Fact]
    public void PlayStopButtonTogglesRotationAndClip()
    {
        Assert.False(PlayButton.activeSelf);
        // The session line is split into at most three parts, and the third part is the payload
        // after the first two words.
        GameObject.Find("Communication").GetComponent<RcvExtenalMessage>().ReceiveExternalMethod(SessionLine("InitData").Split(new[] { ' ' }, 3)[2]);
        Assert.False(PlayButton.activeSelf);
        // The button stays hidden right after InitData. It only shows after two seconds of run
        // time.
        Host.Run(2);
        Assert.True(PlayButton.activeSelf);
        Scene.Execute("MainView PlayStopControlToggle");
        Assert.True(Machine.autoRotation);
        Assert.Equal("Stop", PlayButton.GetComponent<Image>().sprite.name);
        Assert.Equal("play", Statuses("PlayStopStatusChange").Last());
        Scene.Execute("MainView PlayStopControlToggle");
        Assert.False(Machine.autoRotation);
        Assert.Equal("Play", PlayButton.GetComponent<Image>().sprite.name);

        // Once a clip is playing, the same toggle pauses and resumes time instead of auto
        // rotation. It reports stop and play through PlayStopStatusChange.
        Send("PlayClip", "{\"triggerName\":\"Fold\"}");
        Scene.Execute("MainView PlayStopControlToggle");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("stop", Statuses("PlayStopStatusChange").Last());
        Scene.Execute("MainView PlayStopControlToggle");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("play", Statuses("PlayStopStatusChange").Last());
    }

    static void ShowTwoOutsideSpots()
    {
        // Each "mode":0 in the sample becomes "mode":1 before loading, and then the view changes
        // to Feature so that the spots show.
        LoadSample(line => line.Replace("\"mode\":0", "\"mode\":1"));
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
    }

    [Fact]
    public void SpotClickSelectsBobsAndResetsTheOther()
    {
        ShowTwoOutsideSpots();
        Transform spot1 = GameObject.Find("spot1").transform;
        Scene.Execute("spot1 OnMouseUp");
        Assert.Equal("spot1", Sent("SelectedFeatureTag").Last()["id"]);
        Assert.True(spot1.GetComponent<SpotObj>().IsClicked);
        Assert.Equal("spot1", GameObject.Find("SpotId").GetComponent<Text>().text);
        float y = spot1.localPosition.y;
        // While a spot is selected its local y changes over time. After 0.25 seconds it differs
        // from the y read on the click.
        Host.Run(0.25f);
        Assert.NotEqual(y, spot1.localPosition.y);
        Scene.Execute("spot2 OnMouseUp");
        Assert.Equal("spot2", Sent("SelectedFeatureTag").Last()["id"]);
        Assert.False(spot1.GetComponent<SpotObj>().IsClicked);
        // Selecting spot2 clears spot1 and puts it back at local y 1.
        Assert.Equal(1, spot1.localPosition.y, 4);
        SpotObj spot2 = GameObject.Find("spot2").GetComponent<SpotObj>();
        spot2.OnPointerClick(new PointerEventData());
        spot2.SendMessage("OnMouseUp");
        Assert.False(spot2.IsClicked);
        // Across the mouse-up on spot2 and these two calls, spot2 ends up not clicked. Exactly two
        // selection messages name it in total.
        Assert.Equal(2, Sent("SelectedFeatureTag").Count(d => (string)d["id"] == "spot2"));
    }

    [Fact]
    public void EditPanelMovesScalesResetsAndSavesTheSpot()
    {
        ShowTwoOutsideSpots();
        Transform spot1 = GameObject.Find("spot1").transform;
        Scene.Execute("spot1 OnMouseUp");
        Scene.Execute("posX SetValue 1.23456");
        Scene.Execute("scale SetValue 0.8");
        // SetValue applies the raw value of 1.23456; rounding happens only when saving.
        Assert.Equal(1.23456f, spot1.localPosition.x, 4);
        Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), spot1.localScale);
        Scene.Execute("SpotPositionController ResetSpotValue");
        // Reset returns position (1,1,0), scale 0.5 and the posX slider to 1.
        Assert.Equal(new Vector3(1, 1, 0), spot1.localPosition);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), spot1.localScale);
        Assert.Equal(1, GameObject.Find("posX").GetComponent<Slider>().value);
        Scene.Execute("posX SetValue 1.23456");
        Scene.Execute("SpotPositionController SaveSpotValue");
        var info = Sent("SetSpotInfo").Single();
        Assert.Equal("spot1", info["id"]);
        // The saved x is rounded to three places, 1.23456 to 1.235, the same as
        // SpotPositionController.Round.
        Assert.Equal(1.235, (double)((Dictionary<string, object>)info["position"])["x"], 6);
        Assert.Equal(0.5, (double)info["scale"], 6);
    }

    [Fact]
    public void IdleRotationStartsAfterTheConfiguredSecondsInMainOnly()
    {
        LoadSample();
        // At 7 seconds idle rotation has not started yet, and by 8.5 seconds it has. In Feature
        // with the animation stopped, it stays off even after 12 more seconds.
        Host.Run(7);
        Assert.False(Machine.autoRotation);
        Host.Run(1.5f);
        Assert.True(Machine.autoRotation);
        Send("ChangeStatus", "{\"status\":\"Feature\"}");
        Send("AnimateControl", "{\"action\":\"stop\"}");
        Host.Run(12);
        Assert.False(Machine.autoRotation);
    }

    [Fact]
    public void SpaceKeyAndFiveTouchesToggleTheConsole()
    {
        Scene.Execute("key space");
        Assert.True(DebugConsole.IsOpen);
        // Five touches toggle the console closed, and four touches do nothing.
        Scene.Execute("touches 5");
        Assert.False(DebugConsole.IsOpen);
        Scene.Execute("touches 4");
        Assert.False(DebugConsole.IsOpen);
    }

    [Fact]
    public void NotificationsAndTheLoadErrorDialogAppear()
    {
        Common.NoticeInfo("info");
        // This is sent before debug_mode is on, so no notification may contain it. The load with
        // debug_mode 1 and a missing asset turns debug notices on and shows the load error dialog.
        Common.DebugSetNotification("hidden");
        LoadSample(line => line.Replace("\"debug_mode\":0", "\"debug_mode\":1").Replace("sample.asset", "missing.asset"));
        Common.DebugSetNotification("shown", eIconType.Warning);
        Assert.Contains("[Information] info", Notifications);
        Assert.DoesNotContain(Notifications, n => n.Contains("hidden"));
        Assert.Contains("[Warning] [Debug]:shown", Notifications);
        uDialog dialog = uDialog.Shown.Last();
        Assert.Equal("Can't Load Model", dialog.TitleText);
        Assert.StartsWith("Error Message:", dialog.ContentText);
        MainViewController.Instance.getMainView.ShowContentWindow("Title", "Text");
        // The content window appears only after a frame.
        Host.Frame();
        Assert.Equal("Text", uDialog.Shown.Last().ContentText);
    }

    [Fact]
    public void LoadingPanelFadesOutAndIn()
    {
        GameObject panel = GameObject.Find("LoadingPanel");
        Image logo = GameObject.Find("Logo").GetComponent<Image>();
        // Hiding also fades the logo's alpha to 0. Showing sets the panel and logo alpha back to
        // 1.
        Scene.Execute("LoadMgr SetLoadingShow false");
        Assert.False(panel.activeSelf);
        Assert.Equal(0, logo.color.a);
        Scene.Execute("LoadMgr SetLoadingShow true");
        Assert.True(panel.activeSelf);
        Assert.Equal(1, logo.color.a);
        Assert.Equal(1, panel.GetComponent<Image>().color.a);
    }

    [Fact]
    public void OrbitCameraDragsWithinLimitsZoomsAndResets()
    {
        LoadSample();
        DragMouseOrbit orbit = Camera.main.GetComponent<DragMouseOrbit>();
        // A drag to the right and up gives a Y rotation of 40 and stops X at 60. The second drag,
        // 800 pixels down, stops X at -10.
        Scene.Execute("drag 500 500 700 100");
        Assert.Equal(40, orbit.rotationYAxis, 3);
        Assert.Equal(60, orbit.rotationXAxis);
        Scene.Execute("drag 500 100 500 900");
        Assert.Equal(-10, orbit.rotationXAxis);
        Assert.Equal(Quaternion.Euler(-10, 40, 0).eulerAngles, Camera.main.transform.rotation.eulerAngles);
        // The wheel clamps the distance: scrolling in stops at 3 and scrolling out stops at 12.
        Scene.Execute("wheel 10");
        Assert.Equal(3, orbit.distance);
        Scene.Execute("wheel -10");
        Assert.Equal(12, orbit.distance);
        Vector3 offset = Camera.main.transform.position - Model.transform.position;
        // The camera is 12 units away in orbit distance plus a 0.5 offset at right angles, giving
        // a length of √(144 + 0.25).
        Assert.Equal(System.Math.Sqrt(12 * 12 + 0.25), offset.magnitude, 3);
        Send("ChangeStatus", "{\"status\":\"Animation\"}");
        // Leaving Main and coming back resets the orbit to distance 6, X rotation 15 and Y
        // rotation 0.
        Send("ChangeStatus", "{\"status\":\"Main\"}");
        Assert.Equal(6, orbit.distance);
        Assert.Equal(15, orbit.rotationXAxis);
        Assert.Equal(0, orbit.rotationYAxis);
    }
}
