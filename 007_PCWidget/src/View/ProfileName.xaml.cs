using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.View
{
    /// <summary>
    /// ProfileName.xaml の相互作用ロジック
    /// </summary>
    public partial class ProfileName : UserControl
    {
        public ProfileName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both dialog view models check the typed name in their own OnTextChanged.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            switch (DataContext)
            {
                case ProfileNameViewModel vm: vm.OnTextChanged(sender, e); break;
                case KeyboardMouseProfileNameViewModel vm: vm.OnTextChanged(sender, e); break;
            }
        }
    }
}
