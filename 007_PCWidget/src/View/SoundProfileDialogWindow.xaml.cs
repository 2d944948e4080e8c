/*
 * Window built from its XAML markup; the constructor only calls InitializeComponent.
 */
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// SoundProfileDialogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SoundProfileDialogWindow : Window
    {
        public SoundProfileDialogWindow()
        {
            InitializeComponent();
        }
    }
}
