/*
 * On reset, reactivates its first child; removal still destroys the whole object.
 */
using UnityEngine;

public class PickUpEffectModule : EffectModule
{
    protected override void ResetEffect()
    {
        base.ResetEffect();
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
    }
}
