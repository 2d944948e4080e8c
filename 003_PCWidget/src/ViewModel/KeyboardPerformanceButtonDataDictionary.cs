/*
 * Builds a lookup from key location to that key's actuation, make and break values, taking each
 * key from the actuation entry.
 */
using System.Collections.Generic;
using System.Linq;
using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public class KeyboardPerformanceButtonDataDictionary : Dictionary<USB_KEY_LOCATION_TABLE, KeyboardPerformanceCurrentValueContent>
    {
        public KeyboardPerformanceButtonDataDictionary(KeyTriggerPointElement actuationPoints, KeyRapidTriggerMakeBreakPointElement makePoints, KeyRapidTriggerMakeBreakPointElement breakPoints)
        {

            // Zip pairs the three sources by position, not by key, and stops at the shortest one,
            // so all three must list keys in the same order.
            foreach (var (actuation, makePoint, breakPoint) in actuationPoints.Zip(makePoints, breakPoints))
            {
                Add(
                    actuation.Key,
                    new KeyboardPerformanceCurrentValueContent(
                        actuation.Value,
                        makePoint.Value,
                        breakPoint.Value
                    )
                );
            }
        }
    }
}
