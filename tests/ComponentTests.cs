/*
 * Tests drive single engine components on bare objects, with no loaded scene. Make builds the
 * object inactive, lets the test set fields, then activates it. Host stands in for engine input
 * and frame stepping. Turn measures how far an object rotated over a number of frames, so speeds
 * are checked as angles. Tests that subscribe to static events or flip global state such as
 * Time.timeScale or full screen assert on that state directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The components that the engine runs, on objects in the example's scene.</summary>
public class ComponentTests : Viewer
{
    /// <summary>An object with the component, its fields set as a scene file would before it wakes.</summary>
    static T Make<T>(Action<T> set = null) where T : Component
    {
        // The object starts inactive so that AddComponent does not wake the component before set
        // runs; activating afterwards lets Awake and OnEnable see the configured fields.
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (set != null)
            set(component);
        go.SetActive(true);
        return component;
    }

    static Animator WithClips(GameObject go, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        // The controller carries only the clips, so a test chooses which state names and triggers
        // exist.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        return animator;
    }

    static AnimationClip Clip(string name, string trigger = null) { return new AnimationClip { name = name, trigger = trigger }; }

    static float Turn(Transform t, int frames = 1)
    {
        // The rotation before the frames is compared with the rotation after them.
        // Quaternion.Angle returns the shortest angle, so a spin past 180 degrees would read as
        // less.
        Quaternion before = t.rotation;
        for (int i = 0; i < frames; i++)
            Host.Frame();
        return Quaternion.Angle(before, t.rotation);
    }

    [Fact]
    public void SmoothRotationAutoTurnsAndDragTurnsWithEasing()
    {
        SmoothRotation rotation = Make<SmoothRotation>(r => { r.autoRotation = true; r.autoRotationSpeed = 30; });
        // At speed 30 the test expects 30 degrees over 60 frames, which is half a degree per
        // frame.
        Assert.Equal(30, Turn(rotation.transform, 60), 2);
        // Up staying equal to world up (dot product 1) shows the spin is only about the vertical
        // axis.
        Assert.Equal(0, Vector3.Dot(rotation.transform.up, Vector3.up) - 1, 4);
        rotation.autoRotation = false;
        rotation.useInteractive = true;
        Host.Drag(new Vector2(100, 100), new Vector2(400, 100), 10);
        // Right after the 300-pixel horizontal drag the object is still turning.
        Assert.True(Turn(rotation.transform) > 0);
        Host.Run(1.1f);
        // After 1.1 seconds the eased drag turn has settled to zero, because auto rotation is now
        // off.
        Assert.Equal(0, Turn(rotation.transform));
    }

    [Fact]
    public void BehaviourReportsPointerMovesWhilePressed()
    {
        List<float> xs = new List<float>();
        MouseMoved handler = (x, y) => xs.Add(x);
        Behaviour.MouseMoved += handler;
        // The press is 54 pixels right of screen centre. The release frame that follows must add
        // no event, because only pressed moves are reported.
        Host.SetMouse(new Vector2(Screen.width / 2f + 54, Screen.height / 2f), true);
        Host.Frame();
        Host.SetMouse(new Vector2(0, 0), false);
        Host.Frame();
        // The handler is removed before asserting, so a failed assertion cannot leave it
        // subscribed to the static event for later tests.
        Behaviour.MouseMoved -= handler;
        Assert.Equal(new[] { Camera.main.transform.position.x + 0.5f }, xs);
    }

    [Fact]
    public void AnimateRotationEasesTowardItsMaximumSpeed()
    {
        AnimateRotation rotation = Make<AnimateRotation>(r => { r.rotationSwitch = true; r.speed_max = 0.5f; });
        // Five seconds is given for the easing to reach its ceiling. After that, a single frame
        // turns exactly speed_max, 0.5 degrees.
        Host.Run(5);
        Assert.Equal(0.5f, Turn(rotation.transform), 2);
        Assert.Equal(0, Vector3.Dot(rotation.transform.up, Vector3.up) - 1, 4);
    }

    [Fact]
    public void RotateMySelfSpinsAtItsAxisWeights()
    {
        RotateMySelf rotation = Make<RotateMySelf>(r => r.RotateSpeed = 90);
        Assert.Equal(90, Turn(rotation.transform, 60), 2);
        // The full 90 degrees shows up as euler z, so with only RotateSpeed set the spin is about
        // z.
        Assert.Equal(90, rotation.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void RotationObjectFlicksCoastsAndStopsOnVerticalDrag()
    {
        RotationObject rotation = Make<RotationObject>(r => r.autoRotation = true);
        // No speed is set here, so the expected 25 degrees over 60 frames comes from the
        // component's own default.
        Assert.Equal(25, Turn(rotation.transform, 60), 2);
        rotation.autoRotation = false;
        Host.SetMouse(new Vector2(100, 100), true);
        // SendMessage stands in for the engine's mouse callbacks, which the test host does not
        // raise on its own. The pointer is set first because the handlers read its position.
        rotation.SendMessage("OnMouseDown");
        for (int x = 120; x <= 300; x += 20)
        {
            Host.SetMouse(new Vector2(x, 100), true);
            rotation.SendMessage("OnMouseDrag");
            Host.Frame();
        }
        Host.SetMouse(new Vector2(300, 100), false);
        rotation.SendMessage("OnMouseUp");
        float first = Turn(rotation.transform);
        Host.Run(0.5f);
        float later = Turn(rotation.transform);
        // After release the object keeps coasting and slows down: a frame half a second later
        // turns less, but still more than zero.
        Assert.True(first > later && later > 0);
        rotation.SendMessage("OnMouseDown");
        Host.SetMouse(new Vector2(300, 200), true);
        rotation.SendMessage("OnMouseDrag");
        // A purely vertical drag after a fresh press stops the coasting at once.
        Assert.Equal(0, Turn(rotation.transform));
    }

    [Fact]
    public void CameraScaleMovesTowardTargetOnPinch()
    {
        Transform target = new GameObject("Target").transform;
        Transform rig = new GameObject("Rig").transform;
        target.position = rig.position = Vector3.up;
        // Target and rig share the point (0,1,0), and the camera sits 10 units behind them. Moving
        // toward the target therefore changes only z.
        CameraScale scale = Make<CameraScale>(c => { c.target = target; c.transform.SetParent(rig); c.transform.position = new Vector3(0, 1, -10); });
        Host.SetTouches(new Touch(0, new Vector2(100, 100), TouchPhase.Moved), new Touch(1, new Vector2(200, 100), TouchPhase.Moved));
        Host.Frame();
        Host.SetTouches(new Touch(0, new Vector2(100, 100), TouchPhase.Moved), new Touch(1, new Vector2(400, 100), TouchPhase.Moved));
        Host.Frame();
        // The touches go from 100 to 300 pixels apart, so the pinch grows by 200. The camera moves
        // forward 200 × FrameTime / 2 from z = -10, and y stays 1.
        Assert.Equal(-10 + 200 * Host.FrameTime / 2, scale.transform.position.z, 4);
        Assert.Equal(1, scale.transform.position.y, 4);
    }

    [Fact]
    public void MouseLookPansAndSnapsBack()
    {
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        Make<MouseLook>();
        // One frame runs before the drag, so the component has taken its start position before
        // panning.
        Host.Frame();
        Host.Drag(new Vector2(500, 500), new Vector2(608, 500), 5);
        // A 108-pixel drag to the right moves the camera one unit to the left.
        Assert.Equal(start.x - 1, camera.position.x, 4);
        // Pressing the right button (index 1) for one frame returns the camera exactly to where it
        // started.
        Host.SetMouseButton(1, true);
        Host.Frame();
        Assert.Equal(start, camera.position);
    }

    [Fact]
    public void ProducedArrowsWalkTheWaypointsAndEnd()
    {
        Transform waypoint = new GameObject("Waypoint").transform;
        waypoint.position = new Vector3(0, 0, 10);
        GameObject arrow = new GameObject("Arrow");
        ArrowWalk walk = arrow.AddComponent<ArrowWalk>();
        walk.Rotation = new[] { waypoint, waypoint };
        walk.pointEnd = 2;
        // The arrow becomes a template, so ProduceObject spawns copies of it rather than moving
        // this object.
        Host.MakeAsset(arrow);
        Make<ProduceObject>(p => { p.Product = arrow; p.ProduceSpeed = 1; p.ProductWalkSpeed = 2; });
        // At 0.45 seconds nothing has spawned yet. By 0.95 seconds there are 10 to 20 arrows,
        // already moving toward the waypoint at z = 10.
        Host.Run(0.45f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ArrowWalk>());
        Host.Run(0.5f);
        ArrowWalk[] arrows = UnityEngine.Object.FindObjectsOfType<ArrowWalk>();
        Assert.InRange(arrows.Length, 10, 20);
        Assert.True(arrows[0].transform.position.z > 0.5f);
        Collider turn = new GameObject("Turn") { tag = "Rotation" }.AddComponent<BoxCollider>();
        // The first trigger tagged Rotation moves point to 1. The second reaches pointEnd (2), and
        // the arrow is destroyed.
        arrows[0].SendMessage("OnTriggerEnter", turn);
        Assert.Equal(1, arrows[0].point);
        arrows[0].SendMessage("OnTriggerEnter", turn);
        Host.Frame();
        // Unity destroys objects at the end of a frame, and a destroyed object compares equal to
        // null with ==. That is why a frame runs first and Assert.Null is not used.
        Assert.True(arrows[0] == null);
    }

    [Fact]
    public void ButtonControllDrivesItsAnimator()
    {
        ButtonControll buttons = Make<ButtonControll>(b => b.animator = WithClips(b.gameObject,
            Clip("Idle"), Clip("Exterior", "AnimateDemo"), Clip("Motion", "ActionDemo"), Clip("OpenShell")));
        Func<string, bool> state = name => buttons.animator.GetCurrentAnimatorStateInfo(0).IsName(name);
        buttons.StartAnimator1();
        Assert.True(state("Exterior"));
        Host.Run(0.5f);
        // A second StartAnimator1 after half a second restarts Exterior from normalizedTime 0
        // instead of being ignored.
        buttons.StartAnimator1();
        Assert.Equal(0, buttons.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        buttons.StartAnimator2();
        Assert.True(state("Motion"));
        buttons.OpenShell();
        Assert.True(state("OpenShell"));
        buttons.ToIdle();
        Assert.True(state("Idle"));
    }

    [Fact]
    public void ChangeCameraTestInstantiatesTheResourceUnderItself()
    {
        ChangeCameraTest test = Make<ChangeCameraTest>();
        Host.Frame();
        // One frame lets the component instantiate its resource. Unity appends (Clone) to the
        // names of instantiated copies.
        Transform machine = test.transform.GetChild(0);
        Assert.Equal("DFL_HM-6300(Clone)", machine.gameObject.name);
        Assert.NotNull(machine.GetComponentInChildren<Camera>());
    }

    [Fact]
    public void ModelHelpersFindCameraClipsAndSwitchPlaying()
    {
        GameObject model = new GameObject("Model");
        Animator animator = WithClips(model, Clip("Idel"), Clip("Fold"));
        new GameObject("Cam").transform.SetParent(model.transform);
        Camera camera = model.transform.GetChild(0).gameObject.AddComponent<Camera>();
        ModelCameraRoot cameraRoot = model.AddComponent<ModelCameraRoot>();
        ModelRoot root = model.AddComponent<ModelRoot>();
        // The frame lets the helper components search for their camera and clips before they are
        // queried.
        Host.Frame();
        Assert.Same(camera, cameraRoot.GetModelCamera);
        Assert.Equal("Fold", root.GetAnimationClip("Fold").name);
        // An unknown clip name gives null, not an exception.
        Assert.Null(root.GetAnimationClip("Run"));
        Assert.Equal(new[] { "Idle", "Fold" }, AnimateController.GetAnimatorInfo(model).Select(i => i.clipName));
        AnimateController.Instance.currentModelAnimator = animator;
        AnimateController.Instance.PlayAnimate("Fold");
        // While a clip plays, the switch pauses by setting Time.timeScale to 0, and the next call
        // sets it back to 1.
        AnimateController.Instance.AnimateStopPlaySwitch();
        Assert.Equal(0, Time.timeScale);
        Assert.False(AnimateController.Instance.isPlaying());
        AnimateController.Instance.AnimateStopPlaySwitch();
        Assert.Equal(1, Time.timeScale);
        Assert.True(AnimateController.Instance.isPlaying());
    }

    [Fact]
    public void MovieKeepsWhiteAndMoviePlaySendsPlayVideoOnEnable()
    {
        // The renderer is added inside the set callback, so it exists before Movie wakes.
        Movie movie = Make<Movie>(m => m.gameObject.AddComponent<Renderer>());
        movie.GetComponent<Renderer>().material.color = Color.black;
        Host.Frame();
        Assert.Equal(Color.white, movie.GetComponent<Renderer>().material.color);
        MoviePlay play = Make<MoviePlay>(m => m.videoName = "intro.mp4");
        // Disabling and enabling the object runs OnEnable again, which is where MoviePlay sends
        // its message.
        play.gameObject.SetActive(false);
        play.gameObject.SetActive(true);
        Make<MoviePlay>();
        Assert.Equal(2, Sent("PlayVideo").Length);
        Assert.Equal("file://" + System.IO.Path.Combine(Application.streamingAssetsPath, "intro.mp4"), Sent("PlayVideo")[0]["path"]);
    }

    [Fact]
    public void PanelFollowsPointerDelta()
    {
        PanelDragBehavior panel = Make<PanelDragBehavior>();
        panel.OnDrag(new PointerEventData { delta = new Vector2(5, -3) });
        // An event that is not a PointerEventData carries no delta and must leave the position
        // unchanged.
        panel.OnDrag(new BaseEventData());
        Assert.Equal(new Vector3(5, -3, 0), panel.transform.position);
    }

    [Fact]
    public void GlobalManagerKeepsOneInstanceAndBuildsPaths()
    {
        GlobalManager first = Make<GlobalManager>();
        GlobalManager second = Make<GlobalManager>();
        // The second instance destroys itself, so it compares equal to null, and Instance stays
        // the first one.
        Assert.True(second == null);
        Assert.Same(first, GlobalManager.Instance);
        Assert.Equal(Application.dataPath, first.assetPath);
        Assert.Equal("file://" + Application.dataPath, first.getPlatformAssetPath());
        Assert.Equal(System.IO.Path.Combine(Application.dataPath, "Machines"), first.combineAssetPath("Machines"));
    }

    [Fact]
    public void SharedHelpers()
    {
        Assert.Same(Singleton<List<int>>.Instance, Singleton<List<int>>.Instance);
        DictionaryOfStringAndInt dict = new DictionaryOfStringAndInt { { "a", 1 }, { "b", 2 } };
        string json = JsonUtility.ToJson(dict);
        Assert.Equal(dict, JsonUtility.FromJson<DictionaryOfStringAndInt>(json));
        // JSON with a key but no matching value must throw rather than build a partial dictionary.
        Assert.ThrowsAny<Exception>(() => JsonUtility.FromJson<DictionaryOfStringAndInt>("{\"keys\":[\"a\"],\"values\":[]}"));
        Assert.Equal(1234, "1234".ParseFast());
        // Rounding to 3 places takes 1.23456 up to 1.235.
        Assert.Equal(1.235f, SpotPositionController.Round(1.23456f, 3));
        bool full = Screen.fullScreen;
        // The toggle flips whatever the current state is, so the test compares against the value
        // read just before.
        Common.FullScreenToggle();
        Assert.NotEqual(full, Screen.fullScreen);
        Assert.NotNull(Common.CompanySpot().GetComponent<SpotObj>());
        Assert.Equal(new Color(220f / 255f, 0, 45f / 255f), Common.CompanyMainColor());
        Assert.Equal(string.Empty, Common.GetPlatformName());
    }
}
