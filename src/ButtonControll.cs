/*
 * UI handlers that drive one Animator, either firing a trigger to enter a state or restarting that
 * state when it is already playing.
 */
using UnityEngine;

public class ButtonControll : MonoBehaviour {

    public Animator animator;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void StartAnimator1() {
        PlayAnimate("Exterior", "AnimateDemo");
    }

    public void StartAnimator2() {
        PlayAnimate("Motion", "ActionDemo");
    }

    public void ToIdle() {
        PlayAnimate("Idle");
    }

    public void OpenShell() {
        PlayAnimate("OpenShell");
    }

    private void PlayAnimate(string clipTriggerName) {
        PlayAnimate(clipTriggerName, clipTriggerName);
    }

    private void PlayAnimate(string clipName, string triggerName) {
        // Checks layer 0 only; for example, StartAnimator1 restarts "Exterior" at time 0 while it
        // plays, and otherwise sets the "AnimateDemo" trigger.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(clipName)) {

            animator.SetTrigger(triggerName);
        } else {
            animator.Play(clipName, 0, 0.0f);
        }
    }
}
