/*
 * Flips GameManager's vibrate setting on each click and hands the base class the new value, reread
 * from GameManager.
 */
using UnityEngine;

public class VibrateOnOffBtn : ImageChangeByCondition {
    protected override bool OnClickFunctionAndGetResult() {
        GameManager.Instance.IsVibrateOn = !GameManager.Instance.IsVibrateOn;
        return GetConditionFromConnectedComp();
    }

    protected override bool GetConditionFromConnectedComp() {
        return GameManager.Instance.IsVibrateOn;
    }
}
