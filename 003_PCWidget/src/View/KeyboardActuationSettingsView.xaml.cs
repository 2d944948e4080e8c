using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardActuationSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardActuationSettingsView : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeyboardActuationSettingsView()
		{
			// The actuation settings are bound in XAML, with no code-behind logic.
			InitializeComponent();
		}
	}
}
