/*
 * Listens to the attached control's tunneling PreviewMouseDown only while it is attached, so a
 * press is seen before the clicked ListBox or Button handles it. Detaching removes the handler.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ListBoxやButtonクリック時に編集中であったTextBoxのフォーカスを外す
    /// </summary>
    public partial class ClearKeyBoardFocusBehavior : Behavior<Control>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseDown += this.AssociatedObject_PreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseDown -= this.AssociatedObject_PreviewMouseDown;
        }
    }
}
