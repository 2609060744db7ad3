using UnityEngine;

public class ModelRoot : MonoBehaviour {
    Animator animator;
    // Use this for initialization
    void Start () {
        print("assetsBunlde Print Log...");
        animator = GetComponent<Animator>();

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns the first clip whose name matches exactly, or null when there is no Animator or no
    /// match.
    /// </summary>
    public AnimationClip GetAnimationClip(string name)
    {
        if (!animator)
        {
            return null; //no animator
        }
        foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == name)
            {
                return clip;
            }
        }
        return null; //no matching clip found
    }

}
