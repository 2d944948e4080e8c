using PCWidget.Model;
using PCWidget.Utility;
using PCWidget.View;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// ダイアログのViewModel
    /// </summary>
    public abstract class DialogViewModelBase : ViewModelBase
    {
    }
}
