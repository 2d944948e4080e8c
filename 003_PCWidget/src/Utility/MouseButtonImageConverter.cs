using PCWidget.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PCWidget.Utility
{
    /// <summary>
    /// Picks one of sixteen button images from four flags: changed vs default, saved vs unsaved,
    /// selected vs not, and rest vs hover.
    /// </summary>
    public class MouseButtonImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly seven values in binding order. Any other count, or any value of the
            // wrong type (for example an unset value while bindings are still resolving), yields
            // null, so no image is shown.
            if (values.Length != 7
                || !(values[0] is bool isMouseOver)
                || !(values[1] is bool isPendingMode)
                || !(values[2] is bool isDataMatched)
                || !(values[3] is bool isSelectedMode)
                || !(values[4] is bool isBeingSelectedMode)
                || !(values[5] is MouseButtonImageContents imageContents)
                || !(values[6] is bool))
            {
                return null;
            }

            // A data match selects the Changed image set and no match selects the Default set.
            // Pending mode then switches between the plain and Unsave variants within that set.
            if (isDataMatched)
            {
                if (!isPendingMode)
                {
                    // Being selected counts the same as already selected. Non-short-circuit | is
                    // fine here because both operands are plain bools.
                    if (isSelectedMode | isBeingSelectedMode)
                    {
                        // The hover image appears whenever the pointer is over the button.
                        if (!isMouseOver)
                        {
                            return imageContents.ChangedSelectedRest;
                        }
                        else
                        {
                            return imageContents.ChangedSelectedHover;
                        }
                    }
                    else
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.ChangedRest;
                        }
                        else
                        {
                            return imageContents.ChangedHover;
                        }
                    }
                }
                else
                {
                    if (isSelectedMode | isBeingSelectedMode)
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.ChangedUnsaveSelectedRest;
                        }
                        else
                        {
                            return imageContents.ChangedUnsaveSelectedHover;
                        }
                    }
                    else
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.ChangedUnsaveRest;
                        }
                        else
                        {
                            return imageContents.ChangedUnsaveHover;
                        }
                    }
                }
            }
            else
            {
                if (!isPendingMode)
                {
                    if (isSelectedMode | isBeingSelectedMode)
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.DefaultSelectedRest;
                        }
                        else
                        {
                            return imageContents.DefaultSelectedHover;
                        }
                    }
                    else
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.DefaultRest;
                        }
                        else
                        {
                            return imageContents.DefaultHover;
                        }
                    }
                }
                else
                {
                    if (isSelectedMode | isBeingSelectedMode)
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.DefaultUnsaveSelectedRest;
                        }
                        else
                        {
                            return imageContents.DefaultUnsaveSelectedHover;
                        }
                    }
                    else
                    {
                        if (!isMouseOver)
                        {
                            return imageContents.DefaultUnsaveRest;
                        }
                        else
                        {
                            return imageContents.DefaultUnsaveHover;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One-way only. Any binding that writes back through this converter throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
