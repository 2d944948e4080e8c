using System;
using System.Collections.Generic;
using System.Globalization;
using PCWidget.ViewModel;
using System.Windows.Data;

namespace PCWidget.Utility
{
    /// <summary>
    /// Same image selection as MouseButtonImageConverter, but the parameter decides the input
    /// layout. Hover here depends only on the pointer.
    /// </summary>
    public class PreviewButtonImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Accepted button types. Any other type, or a missing parameter, returns null.
        /// </summary>
        static readonly List<string> ButtonTypes = new List<string> { "Preview", "MiniKey" };
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isMouseOver = false;
            bool isPendingMode = false;
            bool isDataMatched = false;
            bool isSelectedMode = false;
            bool isBeingSelectedMode = false;
            MouseButtonImageContents imageContents = null;
            string type = string.Empty;
            bool forcePendingMode = false;

            if (parameter is string btnOptions)
            {
                // The parameter is "Type" or "Type,bool", for example "Preview,True". Three or
                // more items throw an ArgumentException.
                string[] items = btnOptions.Split(",");
                if (items != null)
                {
                    switch (items.Length)
                    {
                        case 1:
                            type = items[0];
                            forcePendingMode = false;
                            break;
                        case 2:
                            type = items[0];
                            // ToBoolean throws a FormatException on anything except true or false,
                            // ignoring case and surrounding spaces.
                            forcePendingMode = System.Convert.ToBoolean(items[1]);
                            break;
                        default:
                            throw new ArgumentException();
                    }
                }
            }

            if (!ButtonTypes.Contains(type))
            {
                return null;
            }

            // Preview needs six values in order: hover, pending, matched, selected, being
            // selected, and the contents.
            if (type == "Preview" && values.Length == 6
                && values[0] is bool _isMouseOver
                && values[1] is bool _isPendingMode
                && values[2] is bool _isDataMatched
                && values[3] is bool _isSelectedMode
                && values[4] is bool _isBeingSelectedMode
                && values[5] is MouseButtonImageContents _imageContents)
            {
                isMouseOver = _isMouseOver;
                // forcePendingMode clears both pending and matched, which pins the preview to the
                // saved Default images.
                isPendingMode = forcePendingMode ? false : _isPendingMode;
                isDataMatched = forcePendingMode ? false : _isDataMatched;
                isSelectedMode = _isSelectedMode;
                isBeingSelectedMode = _isBeingSelectedMode;
                imageContents = _imageContents;
            }
            else if (type == "MiniKey" && values.Length == 4
                && values[0] is bool _isMouseOver2
                && values[1] is bool _isSelectedMode2
                && values[2] is bool _isBeingSelectedMode2
                && values[3] is MouseButtonImageContents _imageContents2)
            {
                isMouseOver = _isMouseOver2;
                isPendingMode = false;
                isDataMatched = false;
                isSelectedMode = _isSelectedMode2;
                isBeingSelectedMode = _isBeingSelectedMode2;
                imageContents = _imageContents2;
            }
            else
            {
                // A type or value count that does not match the layout, or a value of the wrong
                // type, returns null.
                return null;
            }

            if (isDataMatched)
            {
                if (!isPendingMode)
                {
                    if (isSelectedMode | isBeingSelectedMode)
                    {
                        // As in MouseButtonImageConverter, hover here depends only on the pointer.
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
