/*
 * Combines three status managers for a key's performance settings (actuation point, rapid-trigger
 * make point and break point) behind a single status interface. Changed and unsaved checks are the
 * OR of the three parts. Get, reset and save calls pick a part by a string key passed as target or
 * exParam: "ActuationPoints", "RapidTriggerMakePoints" or "RapidTriggerBreakPoints". Set calls
 * pick a part by the value's runtime type, and rapid-trigger values also need the make or break
 * key. An unknown key or value type is ignored or yields null.
 */
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public class KeyboardPerformanceButtonStatusManagement : IKeyboardMouseButtonStatus
    {
        public KeyboardMouseButtonStatusManagement<KeyTriggerPointElementValue> ActuationPoint { get; }
        public KeyboardRapidTriggerStatusManagement MakePoint { get; }
        public KeyboardRapidTriggerStatusManagement BreakPoint { get; }

        public KeyboardPerformanceButtonStatusManagement(KeyboardMouseButtonStatusManagement<KeyTriggerPointElementValue> triggerPoint, KeyboardRapidTriggerStatusManagement makePoint, KeyboardRapidTriggerStatusManagement breakPoint)
        {
            ActuationPoint = triggerPoint;
            MakePoint = makePoint;
            BreakPoint = breakPoint;
        }

        /// <summary>
        /// Stops at the first part that reports a change. The make and break managers report a
        /// change only when their enabled flag differs from the default.
        /// </summary>
        public bool GetIsChanged()
        {
            return (ActuationPoint.GetIsChanged() || MakePoint.GetIsChanged() || BreakPoint.GetIsChanged());
        }

        /// <summary>
        /// True if any of the three parts reports unsaved data.
        /// </summary>
        public bool GetIsUnsaved()
        {
            return (ActuationPoint.GetIsUnsaved() || MakePoint.GetIsUnsaved() || BreakPoint.GetIsUnsaved());
        }

        /// <summary>
        /// Returns null when target is not a string or names no part; for example,
        /// GetCurrentParam() with no argument gives null rather than a combined value.
        /// </summary>
        public object GetCurrentParam(object target = null)
        {
            if (target is string type)
            {
                switch (type)
                {
                    case "ActuationPoints":
                        return ActuationPoint.GetCurrentParam();
                    case "RapidTriggerMakePoints":
                        return MakePoint.GetCurrentParam();
                    case "RapidTriggerBreakPoints":
                        return BreakPoint.GetCurrentParam();
                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same key lookup as GetCurrentParam and returns the chosen part's default value,
        /// or null.
        /// </summary>
        public object GetDefaultParam(object target = null)
        {
            if (target is string type)
            {
                switch (type)
                {
                    case "ActuationPoints":
                        return ActuationPoint.GetDefaultParam();
                    case "RapidTriggerMakePoints":
                        return MakePoint.GetDefaultParam();
                    case "RapidTriggerBreakPoints":
                        return BreakPoint.GetDefaultParam();
                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// An actuation value goes straight to ActuationPoint and exParam is not consulted. A
        /// rapid-trigger value is stored only if exParam is the make or break key, so passing
        /// "ActuationPoints" or null with it does nothing. Values of any other type are dropped.
        /// </summary>
        public void SetDefaultParam(object source, object exParam = null)
        {
            if (source is KeyTriggerPointElementValue ap)
            {
                ActuationPoint.SetDefaultParam(ap);
            }
            else if (source is KeyRapidTriggerMakeBreakPointElementValue rpa)
            {
                if (exParam is string type)
                {
                    switch (type)
                    {
                        case "RapidTriggerMakePoints":
                            MakePoint.SetDefaultParam(rpa);
                            break;
                        case "RapidTriggerBreakPoints":
                            BreakPoint.SetDefaultParam(rpa);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches saved values by the same type-then-key rules as SetDefaultParam.
        /// </summary>
        public void SetSavedParam(object source, object exParam = null)
        {
            if (source is KeyTriggerPointElementValue ap)
            {
                ActuationPoint.SetSavedParam(ap);
            }
            else if (source is KeyRapidTriggerMakeBreakPointElementValue rpa)
            {
                if (exParam is string type)
                {
                    switch (type)
                    {
                        case "RapidTriggerMakePoints":
                            MakePoint.SetSavedParam(rpa);
                            break;
                        case "RapidTriggerBreakPoints":
                            BreakPoint.SetSavedParam(rpa);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches current values by the same type-then-key rules as SetDefaultParam; for
        /// example, a make/break value with exParam "RapidTriggerBreakPoints" updates only
        /// BreakPoint.
        /// </summary>
        public void SetCurrentParam(object source, object exParam = null)
        {
            if (source is KeyTriggerPointElementValue ap)
            {
                ActuationPoint.SetCurrentParam(ap);
            }
            else if (source is KeyRapidTriggerMakeBreakPointElementValue rpa)
            {
                if (exParam is string type)
                {
                    switch (type)
                    {
                        case "RapidTriggerMakePoints":
                            MakePoint.SetCurrentParam(rpa);
                            break;
                        case "RapidTriggerBreakPoints":
                            BreakPoint.SetCurrentParam(rpa);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resets only the named part from its default. With no key or an unknown key nothing is
        /// reset, so resetting all three takes three calls.
        /// </summary>
        public void SetCurrentParamFromDefault(object exParam = null)
        {
            if (exParam is string type)
            {
                switch (type)
                {
                    case "ActuationPoints":
                        ActuationPoint.SetCurrentParamFromDefault();
                        break;
                    case "RapidTriggerMakePoints":
                        MakePoint.SetCurrentParamFromDefault();
                        break;
                    case "RapidTriggerBreakPoints":
                        BreakPoint.SetCurrentParamFromDefault();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// No validation across the parts; every combination counts as valid.
        /// </summary>
        public bool GetIsValidParam()
        {
            return true;
        }

        /// <summary>
        /// Restores only the named part from its saved value; the other parts keep their current
        /// values.
        /// </summary>
        public void SetCurrentParamFromSaved(object exParam = null)
        {
            if (exParam is string type)
            {
                switch (type)
                {
                    case "ActuationPoints":
                        ActuationPoint.SetCurrentParamFromSaved();
                        break;
                    case "RapidTriggerMakePoints":
                        MakePoint.SetCurrentParamFromSaved();
                        break;
                    case "RapidTriggerBreakPoints":
                        BreakPoint.SetCurrentParamFromSaved();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Saves only the named part's current value, so saving all three takes one call per key.
        /// </summary>
        public void SetSavedParamFromCurrent(object exParam = null)
        {
            if (exParam is string type)
            {
                switch (type)
                {
                    case "ActuationPoints":
                        ActuationPoint.SetSavedParamFromCurrent();
                        break;
                    case "RapidTriggerMakePoints":
                        MakePoint.SetSavedParamFromCurrent();
                        break;
                    case "RapidTriggerBreakPoints":
                        BreakPoint.SetSavedParamFromCurrent();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Hands each part the matching part of the source. This manager keeps its own three part
        /// objects, and a source of another type changes nothing.
        /// </summary>
        public void SetParam(IKeyboardMouseButtonStatus source)
        {
            if (source is KeyboardPerformanceButtonStatusManagement sourceMgr)
            {
                ActuationPoint.SetParam(sourceMgr.ActuationPoint);
                MakePoint.SetParam(sourceMgr.MakePoint);
                BreakPoint.SetParam(sourceMgr.BreakPoint);
            }
        }
    }
}
