/*
 * Maps each Preset value to a tween class and creates a new instance of that class through
 * reflection on every request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UITweenFunctionFactory
{
    #region Instance fields
    public enum Preset
    {
        Linear,
        QuadraticEaseIn,
        QuadraticEaseOut,
        QuadraticEaseInOut,
        ElasticEaseOut,
        BackIn,
        OutBack
    }

    static Dictionary<Preset, Type> presetTypes;
    #endregion

    #region Class methods
    /// <summary>
    /// Built lazily. Every Preset member has an entry, so only a value cast from an out-of-range
    /// integer finds none.
    /// </summary>
    private static Dictionary<Preset, Type> PresetTypes
    {
        get
        {
            if(presetTypes == null)
            {
                presetTypes = new Dictionary<Preset, Type>();
                presetTypes[Preset.Linear] = typeof(UILinearTweenFunction);
                presetTypes[Preset.QuadraticEaseIn] = typeof(UIQuadraticEaseInTweenFunction);
                presetTypes[Preset.QuadraticEaseOut] = typeof(UIQuadraticEaseOutTweenFunction);
                presetTypes[Preset.QuadraticEaseInOut] = typeof(UIQuadraticEaseInOutTweenFunction);
                presetTypes[Preset.ElasticEaseOut] = typeof(UIElasticEaseOutTweenFunction);
                presetTypes[Preset.BackIn] = typeof(UIBackInTweenFunction);
                presetTypes[Preset.OutBack] = typeof(UIOutBackTweenFunction);
            }
            return presetTypes;
        }
    }

    /// <summary>
    /// Returns null for an unmapped preset. Otherwise it invokes the type's parameterless
    /// constructor, so each call returns a separate object.
    /// </summary>
    public static UITweenFunction FunctionWithPreset(Preset preset)
    {
        Type tweenFunctionType = null;
        if(!PresetTypes.TryGetValue(preset, out tweenFunctionType))
        {
            return null;
        }
        return tweenFunctionType.GetConstructor(new Type[] {}).Invoke(null) as UITweenFunction;
    }
    #endregion
}
