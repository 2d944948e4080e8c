/*
 * Window defined by its XAML; the constructor does nothing beyond loading that markup.
 */
using PCWidget.ViewModel;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// HRTFWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class HRTFWindow : Window
    {
        public HRTFWindow()
        {
            InitializeComponent();
        }
    }
}
