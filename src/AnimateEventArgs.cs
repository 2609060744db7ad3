/*
 * Event arguments carrying one AnimateStatusEnum value, which is fixed at construction and exposed
 * through a read-only property.
 */
using System;
using UnityEngine;

public class AnimateEventArgs : EventArgs {
    private AnimateStatusEnum animateType;

    public AnimateStatusEnum AnimateType {
        get {
            return animateType;
        }
    }

    public AnimateEventArgs(AnimateStatusEnum animateType) {
        this.animateType = animateType;
    }
}
