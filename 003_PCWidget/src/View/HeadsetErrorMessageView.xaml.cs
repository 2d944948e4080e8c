using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// HeadsetErrorMessageView.xaml の相互作用ロジック
    /// </summary>
    public partial class HeadsetErrorMessageView : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HeadsetErrorMessageView()
		{
			// The error message content is defined in XAML and its data context.
			InitializeComponent();
		}
	}
}
