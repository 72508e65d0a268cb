/*
 * Base for track effect modules that answer two static actions. ResetEffectModules calls the
 * overridable ResetEffect, empty here. RemoveEffectModules calls RemoveEffect, which destroys the
 * object unless overridden. Modules respond only while enabled, since they subscribe in OnEnable
 * and unsubscribe in OnDisable.
 */
using System;
using UnityEngine;

public abstract class EffectModule : MonoBehaviour
{
    public static Action ResetEffectModules;
    public static Action RemoveEffectModules;

    public float effectWidth = 12f;
    public string displayName = "EffectModule";

    private void OnEnable()
    {
        ResetEffectModules += OnResetEffectModules;
        RemoveEffectModules += OnRemoveEffectModules;
    }

    private void OnDisable()
    {
        ResetEffectModules -= OnResetEffectModules;
        RemoveEffectModules -= OnRemoveEffectModules;
    }

    private void OnResetEffectModules()
    {
        ResetEffect();
    }

    protected virtual void ResetEffect()
    {

    }

    private void OnRemoveEffectModules()
    {
        RemoveEffect();
    }

    protected virtual void RemoveEffect()
    {
        Destroy(gameObject);
    }
}
