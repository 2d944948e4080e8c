using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// KeyboardErrorMessageView.xaml の相互作用ロジック
    /// </summary>
    public partial class KeyboardErrorMessageView : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public KeyboardErrorMessageView()
		{
			// The error message content is defined in XAML and its data context.
			InitializeComponent();
		}
	}
}
