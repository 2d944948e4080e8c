/*
 * Declares an internal view model class whose only member is a public parameterless constructor
 * that does nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using PCWidget.Utility;
using PCWidget.Model;
using PCWidget.View;
using PCWidget.Properties;

namespace PCWidget.ViewModel
{
    class WelcomeToInzoneHubViewModel
    {
        public WelcomeToInzoneHubViewModel()
        {
        }
    }
}
