using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// Tutorial02.xaml の相互作用ロジック
    /// </summary>
    public partial class Tutorial02 : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Tutorial02()
		{
			// The tutorial page's content and bindings live entirely in XAML.
			InitializeComponent();
		}
	}
}
