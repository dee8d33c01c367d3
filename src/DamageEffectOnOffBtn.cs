/*
 * Toggles the damage-number effect through MainManager and shows the on/off image from
 * MainManager's IsDamageNumberOn flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageEffectOnOffBtn : ImageChangeByCondition {
    protected override bool OnClickFunctionAndGetResult() {
        MainManager.Instance.ChangeDamageNumEffectActive();
        return GetConditionFromConnectedComp();
    }

    protected override bool GetConditionFromConnectedComp() {
        return MainManager.Instance.IsDamageNumberOn;
    }
}
