/*
 * Sound toggle: a click flips GameManager.Instance.IsSoundOn, and the condition is read straight
 * from that flag.
 */
using UnityEngine;

public class SoundOnOffBtn : ImageChangeByCondition {
    protected override bool OnClickFunctionAndGetResult() {
        GameManager.Instance.IsSoundOn = !GameManager.Instance.IsSoundOn;
        // Reports the flag as it stands after the flip.
        return GetConditionFromConnectedComp();
    }

    protected override bool GetConditionFromConnectedComp() {
        return GameManager.Instance.IsSoundOn;
    }
}
