/*
 * Key assignment constants: list categories as bit flags with localized Display names resolved
 * through StringResources, and an assign type that starts at 1.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PCWidget.Properties;

namespace PCWidget.ViewModel
{
    [Flags]
    public enum ASSIGN_KEY_LIST_TYPE
    {
        [Display(Name = nameof(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC), ResourceType = typeof(StringResources), Order = 1)]
        ALPHABET_NUMERIC = 0b1,

        [Display(Name = nameof(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SYMBOL), ResourceType = typeof(StringResources), Order = 2)]
        SYMBOL = 0b10,

        [Display(Name = nameof(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_SHORTCUT), ResourceType = typeof(StringResources), Order = 4)]
        SHORTCUT = 0b100,

        /// <summary>
        /// Display Order does not follow bit order: FUNCTION (0b1000) is listed third and SHORTCUT
        /// (0b100) fourth.
        /// </summary>
        [Display(Name = nameof(StringResources.STR_KEY_ASSIGNMENT_LIST_ALL_FN), ResourceType = typeof(StringResources), Order = 3)]
        FUNCTION = 0b1000,
    }

    public enum ASSIGN_KEY_TYPE
    {
        /// <summary>
        /// Values start at 1, so a default 0 is neither type.
        /// </summary>
        LIST = 1,
        KEY_LAYOUT = 2,
    }
}
