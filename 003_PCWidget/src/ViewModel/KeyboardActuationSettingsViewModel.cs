/*
 * Holds the page state for three per-key profile properties: actuation points, rapid trigger make
 * points and rapid trigger break points. It owns a child KeyboardPerformanceViewModel built on the
 * same communication object. Profile-change, save and language-change notifications run the base
 * handling first and then pass to the child, so the two stay in step. Comparison is overridden so
 * that both element collection types compare by content.
 */
using System.Linq;
using System.Reflection;
using PCWidget.Communication;
using PCWidget.Model;

namespace PCWidget.ViewModel;

internal class KeyboardActuationSettingsViewModel : KeyboardViewModelBase
{
    /// <summary>
    /// Each inner array holds one property name taken from nameof, so renaming a KeyboardProfile
    /// property keeps this list in step.
    /// </summary>
    public override string[][] TargetProfileProperties =>
    [
        [nameof(KeyboardProfile.ActuationPoints)],
        [nameof(KeyboardProfile.RapidTriggerMakePoints)],
        [nameof(KeyboardProfile.RapidTriggerBreakPoints)]
    ];

    public KeyboardPerformanceViewModel PerformanceViewModel { get; }

    public KeyboardActuationSettingsViewModel(
        MainViewModel mainViewModel,
        KeyboardCommunication communication)
        : base(mainViewModel, communication)
    {
        PerformanceViewModel = new KeyboardPerformanceViewModel(this, communication);
    }

    protected override void OnCurrentProfileChanged()
    {
        base.OnCurrentProfileChanged();
        PerformanceViewModel.OnCurrentProfileChanged();
    }

    protected override void OnSavedProfile()
    {
        base.OnSavedProfile();
        PerformanceViewModel.OnSavedProfile();
    }

    protected override void OnLanguageChanged()
    {
        base.OnLanguageChanged();
        PerformanceViewModel.OnLanguageChanged();
    }

    protected override bool IsPropertyEqual(PropertyInfo property, object? propertyValue1, object? propertyValue2)
    {
        // Dispatches on the runtime type name of the first value. A null first value gives a null
        // name and, like any other type, lands in default and reports equal. Only the two element
        // types below are actually compared.
        switch (propertyValue1?.GetType().Name)
        {
            case nameof(KeyboardParam.KeyTriggerPointElement):
                {
                    // If the second value is not the same element type, the break falls through to
                    // the final Equals call.
                    if (propertyValue1 is KeyboardParam.KeyTriggerPointElement element1 &&
                        propertyValue2 is KeyboardParam.KeyTriggerPointElement element2)
                    {
                        return element1.SequenceEqual(element2);
                    }

                    break;
                }

            case nameof(KeyboardParam.KeyRapidTriggerMakeBreakPointElement):
                {
                    if (propertyValue1 is KeyboardParam.KeyRapidTriggerMakeBreakPointElement element1 &&
                        propertyValue2 is KeyboardParam.KeyRapidTriggerMakeBreakPointElement element2)
                    {
                        return element1.SequenceEqual(element2);
                    }

                    break;
                }

            default:
                return true;
        }

        return Equals(propertyValue1, propertyValue2);
    }
}
