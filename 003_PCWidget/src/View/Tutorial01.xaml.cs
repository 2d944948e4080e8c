using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// Tutorial01.xaml の相互作用ロジック
    /// </summary>
    public partial class Tutorial01 : UserControl
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Tutorial01()
		{
			// The tutorial page's content and bindings live entirely in XAML.
			InitializeComponent();
		}
	}
}
