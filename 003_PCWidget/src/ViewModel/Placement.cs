/*
 * Holds layout adjustments for a key: a spacer width and a margin. The type-based constructor
 * accepts only EDIT; it gives a spacer of 4.0 unless one is passed and a zero margin, and throws
 * ArgumentException for any other type. The margin-based constructor keeps the given margin and
 * leaves Spacer at 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PCWidget.Communication;
using PCWidget.View;
using PCWidget.Utility;
using PCWidget.Properties;

namespace PCWidget.ViewModel
{
    public class Placement : Utility.ObservableObject
    {
        public Placement()
        {
        }

        public Placement(PlacementType type, double? spacer = null)
        {
            if (type == PlacementType.EDIT)
            {
                Spacer = spacer ?? 4.0;
                Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                throw new ArgumentException($"対象外のタイプ->{type}");
            }
        }

        public Placement(Thickness margin, PlacementType type = PlacementType.PREVIEW_MOUSE)
        {
            Margin = margin;
        }

        public double Spacer { get; }

        public Thickness Margin { get; }
    }
}
