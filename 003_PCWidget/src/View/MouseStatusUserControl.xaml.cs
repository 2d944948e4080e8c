/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
	public partial class MouseStatusUserControl : UserControl
	{
		public MouseStatusUserControl()
		{
			InitializeComponent();
		}
	}
}
