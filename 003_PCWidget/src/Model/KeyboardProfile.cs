/*
 * Holds one keyboard profile: the lighting preset and its effect data, palette colors, normal and
 * Fn-layer key assignments, actuation and rapid-trigger make and break points, and macros. The
 * constructor creates every element so none starts as null, and Equals compares the elements by
 * content. Changing CurrentPreset also updates the Location of the preset lighting element.
 */
using System.Linq;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.Model;

public class KeyboardProfile : KeyboardMouseProfile, System.IEquatable<KeyboardProfile>
{
    
    private LIGHT_EFFECT currentPreset;

    private AllLightingEffectInformationElement presetLightingEffectInfo;

    private PaletteCustomColorSettingElement customColorSettings;

    private KeySettingInfoElement keyAssignSettings;

    private KeyTriggerPointElement actuationPoints;

    private KeyRapidTriggerMakeBreakPointElement rapidTriggerMakePoints;

    private KeyRapidTriggerMakeBreakPointElement rapidTriggerBreakPoints;

    private KeySettingInfoElement withFnKeyAssignSettings;

    private MacroKeyInfoElement macro;

    /// <summary>
    /// Runs only when SetProperty reports a change: the preset's enum value is cast to a byte and
    /// written to PresetLightingEffectInfo.Location so that element points at the chosen preset,
    /// and then the change is announced. For example, a preset whose value is 3 sets Location to 3.
    /// </summary>
    public LIGHT_EFFECT CurrentPreset { get => currentPreset; set { if(SetProperty(ref currentPreset, value)) { if(PresetLightingEffectInfo != null) { PresetLightingEffectInfo.Location = (byte)value; } RaiseProfileValueChanged(value); } } }

    public AllLightingEffectInformationElement PresetLightingEffectInfo { get => presetLightingEffectInfo; set => SetProfileProperty(ref presetLightingEffectInfo, value); }

    public PaletteCustomColorSettingElement CustomColorSettings { get => customColorSettings; set => SetProfileProperty(ref customColorSettings, value); }

    public KeySettingInfoElement KeyAssignSettings { get => keyAssignSettings; set => SetProfileProperty(ref keyAssignSettings, value); }

    public KeyTriggerPointElement ActuationPoints { get => actuationPoints; set => SetProfileProperty(ref actuationPoints, value); }

    public KeyRapidTriggerMakeBreakPointElement RapidTriggerMakePoints { get => rapidTriggerMakePoints; set => SetProfileProperty(ref rapidTriggerMakePoints, value); }

    public KeyRapidTriggerMakeBreakPointElement RapidTriggerBreakPoints { get => rapidTriggerBreakPoints; set => SetProfileProperty(ref rapidTriggerBreakPoints, value); }

    public KeySettingInfoElement WithFnKeyAssignSettings { get => withFnKeyAssignSettings; set => SetProfileProperty(ref withFnKeyAssignSettings, value); }

    /// <summary>
    /// Unlike the other elements, Macro is set through SetProperty rather than SetProfileProperty.
    /// </summary>
    public MacroKeyInfoElement Macro { get => macro; set => SetProperty(ref macro, value); }
    public KeyboardProfile()
    {
        presetLightingEffectInfo = new AllLightingEffectInformationElement();
        customColorSettings = new PaletteCustomColorSettingElement();
        keyAssignSettings = new KeySettingInfoElement();
        actuationPoints = new KeyTriggerPointElement();
        rapidTriggerMakePoints = new KeyRapidTriggerMakeBreakPointElement();
        rapidTriggerBreakPoints = new KeyRapidTriggerMakeBreakPointElement();
        withFnKeyAssignSettings = new KeySettingInfoElement();
        macro = new MacroKeyInfoElement();
    }

    /// <summary>
    /// Casts the argument so any KeyboardMouseProfile comparison reaches the typed overload; a
    /// profile of another kind arrives there as null.
    /// </summary>
    public override bool Equals(KeyboardMouseProfile other)
    {
        return this.Equals(other as KeyboardProfile);
    }

    /// <summary>
    /// Equal only when the base fields match, the presets match, and each of the eight elements
    /// holds the same items in the same order; two profiles that differ in a single actuation point
    /// entry are unequal.
    /// </summary>
    public bool Equals(KeyboardProfile other)
    {
        if(base.Equals(other))
        {
            if(CurrentPreset.Equals(other.CurrentPreset))
            {
                if(PresetLightingEffectInfo.SequenceEqual(other.PresetLightingEffectInfo)
                    && CustomColorSettings.SequenceEqual(other.CustomColorSettings)
                    && KeyAssignSettings.SequenceEqual(other.KeyAssignSettings)
                    && ActuationPoints.SequenceEqual(other.ActuationPoints)
                    && RapidTriggerMakePoints.SequenceEqual(other.RapidTriggerMakePoints)
                    && RapidTriggerBreakPoints.SequenceEqual(other.RapidTriggerBreakPoints)
                    && WithFnKeyAssignSettings.SequenceEqual(other.WithFnKeyAssignSettings)
                    && Macro.SequenceEqual(other.Macro))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
