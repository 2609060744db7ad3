/*
 * Drives a single Animator through trigger names and tracks whether a non-idle clip is playing.
 * Awake keeps one persistent instance. PlayAnimate starts clips. LateUpdate notices when a tracked
 * clip has run to its end, returns the model to Idle and raises eventAnimatePlayComplete.
 * AnimateControl pauses and resumes by setting the global Time.timeScale. On resume it can replay
 * the last tracked clip when the model sits in Idle and MainViewController is not in Feature
 * status.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimateController : MonoBehaviour {

	private static AnimateController _instance;
	public static AnimateController Instance{get{return _instance;}}

	/// <summary>
	/// The first instance is kept across scene loads, and any later copy destroys its whole
	/// GameObject at once, so Instance always points to the first one.
	/// </summary>
	void Awake(){
		if(_instance != null && _instance != this)
		{
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	}

	public Animator currentModelAnimator;
	private string lastPlayAnimateTriggerName;
	/// <summary>
	/// This becomes Playing only through AnimateControl(Play) or PlayAnimate with a clip other than
	/// Idle or OpenShell.
	/// </summary>
	private AnimateStatusEnum animateStatus = AnimateStatusEnum.Stop;
	public event EventAnimateChanged eventAnimatePlayComplete;

	/// <summary>
	/// Each name is used through ToString as both an Animator trigger name and a state name.
	/// </summary>
	public enum AnimateClipEnum{Idle, OpenShell}

	public struct AnimatorInfoStruct
	{
		public string clipName;
		public float time;
	}
	
	void LateUpdate () {
		if(animateStatus == AnimateStatusEnum.Playing && currentModelAnimator != null  )
		{
			// Only layer 0 is checked here and everywhere else in the class.
			AnimatorStateInfo info = currentModelAnimator.GetCurrentAnimatorStateInfo(0);
			//動作為非idle且已經播放到末端，且沒有正在做轉場
			if(!info.IsName(AnimateClipEnum.Idle.ToString()) && 
				!info.IsName(AnimateClipEnum.OpenShell.ToString()) &&
			   info.normalizedTime >= 1 &&
			   !currentModelAnimator.IsInTransition(0))
			{
				// Status is set to Stop before the event fires, so handlers get Stop in the args
				// and isPlaying returns false.
				animateStatus = AnimateStatusEnum.Stop;
				print("播放完成 info.normalizedTime:" + info.normalizedTime);
				currentModelAnimator.SetTrigger(AnimateClipEnum.Idle.ToString());

				if(eventAnimatePlayComplete != null)
				{
					eventAnimatePlayComplete(this, new AnimateEventArgs(animateStatus));
				}
			}

		}
	}

	/// <summary>
	/// Toggles between pause and play. The normalizedTime check above only prints and does not
	/// affect the toggle.
	/// </summary>
	public void AnimateStopPlaySwitch()
	{
		if(currentModelAnimator != null )
		{
			if(currentModelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !currentModelAnimator.IsInTransition(0))
			{
				print("Running Animator...");
			}

			if(isPlaying())
			{
				AnimateControl(AnimateControlType.Pause);
			}
			else
			{
				AnimateControl(AnimateControlType.Play);
			}
		}
	}

	public bool isPlaying()
	{
		return animateStatus == AnimateStatusEnum.Playing;
	}

	/// <summary>
	/// Stop and Pause both set Time.timeScale to 0, which freezes everything driven by scaled time,
	/// not only this Animator. They differ only in the recorded status.
	/// </summary>
	public void AnimateControl(AnimateControlType controlType)
	{
		if (currentModelAnimator != null) {
			switch (controlType) {
			case AnimateControlType.Play:
				Time.timeScale = 1;
				animateStatus = AnimateStatusEnum.Playing;
				break;
			case AnimateControlType.Stop:
				animateStatus = AnimateStatusEnum.Stop;
				Time.timeScale = 0;
				break;
			case AnimateControlType.Pause:
				animateStatus = AnimateStatusEnum.Pause;
				Time.timeScale = 0;
				break;
			}
			AnimatorStateInfo info = currentModelAnimator.GetCurrentAnimatorStateInfo (0);
			// Resuming replays the last tracked clip only if one was played before, the main view
			// is not in Feature status, and the Animator has already fallen back to Idle, for
			// example after LateUpdate finished the clip.
			if(controlType == AnimateControlType.Play && lastPlayAnimateTriggerName != null
				&& MainViewController.Instance.CurrentStatus != StatusEnum.Feature	
				&& info.IsName(AnimateClipEnum.Idle.ToString()))
			{
				print("Replay Clip = " + lastPlayAnimateTriggerName);
				PlayAnimate(lastPlayAnimateTriggerName);
			}
		}
		else
		{
			// Without an Animator every control type resets time to normal speed, so the game is
			// not left frozen.
			Time.timeScale = 1;
		}
	}

	public void PlayIdle()
	{
		PlayAnimate(AnimateClipEnum.Idle.ToString());
	}

	public void PlayOpenShell()
	{
		PlayAnimate(AnimateClipEnum.OpenShell.ToString());
	}

	public void PlayAnimate(string triggerName)
	{
		// currentModelAnimator is used here without a null check, so it must be set before any
		// Play method is called.
		AnimatorStateInfo info = currentModelAnimator.GetCurrentAnimatorStateInfo (0);
		Debuger.Log("PlayAnimate clip:" + triggerName + ", trigger:" + triggerName);
		// A clip that is not current is started through its trigger. Asking for the clip that is
		// already current restarts it at normalized time 0, and asking for Idle while in Idle does
		// nothing.
		if (!info.IsName (triggerName)) {
			currentModelAnimator.SetTrigger (triggerName);
		} else if(triggerName != AnimateClipEnum.Idle.ToString()) {
			currentModelAnimator.Play (triggerName, 0, 0);
		}


        // Only clips other than Idle and OpenShell count as Playing and are remembered for replay.
        if (triggerName != AnimateClipEnum.Idle.ToString () && triggerName != AnimateClipEnum.OpenShell.ToString ()) {
			animateStatus = AnimateStatusEnum.Playing;
			lastPlayAnimateTriggerName = triggerName;
		}
	}

	/// <summary>
	/// 取得當前scene的animation相關資訊
	/// </summary>
	/// <returns>時間： 秒</returns>
	public static List<AnimatorInfoStruct> GetAnimatorInfo(GameObject go)
	{
		// Returns an empty list when the object has no Animator. Otherwise it returns one entry
		// per clip in the runtime controller, with length in seconds.
		List<AnimatorInfoStruct> animatorInfos = new List<AnimatorInfoStruct>();
		Animator anim;
		anim = go.GetComponent<Animator>();
		if (anim == null)
		{			
			return animatorInfos ;
		}
		float time;		
		RuntimeAnimatorController ac;
		ac = anim.runtimeAnimatorController;
		for (int i = 0; i < ac.animationClips.Length; i++)
		{
			time = ac.animationClips[i].length;
			Debuger.Log("GetAnimatorInfo Clip Name: " + ac.animationClips[i].name + ", time:" + time);
			AnimatorInfoStruct info = new AnimatorInfoStruct();
			// The comparison ignores case. A clip named this way is reported as "Idle" to match
			// AnimateClipEnum.Idle.
			if(ac.animationClips[i].name.ToUpper() == "IDEL")
			{
				info.clipName = "Idle";
			}
			else
			{
				info.clipName = ac.animationClips[i].name;
			}
			info.time = ac.animationClips[i].length;
			animatorInfos.Add(info);
		}
		return animatorInfos;
	}
}
