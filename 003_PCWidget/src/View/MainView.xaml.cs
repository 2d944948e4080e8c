/*
 * Window code-behind that passes window events on to a MainViewModel taken from its DataContext.
 * The constructor subscribes to data-context, activation, deactivation and state changes. Each
 * handler, the render-size override and the menu selection handler call the matching view-model
 * method only after a view model has been captured. Events that arrive before the DataContext is
 * set are ignored.
 */
using PCWidget.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// MainView.xaml の相互作用ロジック
    /// </summary>
    public partial class MainView : Window
    {
        /// <summary>
        /// Null until the DataContext holds a MainViewModel.
        /// </summary>
        private MainViewModel? mainViewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            DataContextChanged += MainView_DataContextChanged;
            Activated += MainView_Activated;
            Deactivated += MainView_Deactivated;
            StateChanged += MainView_StateChanged;
        }

        private void MainView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If the DataContext is set to null, the previous view model is kept. Any other
            // non-MainViewModel context makes the as cast produce null.
            if (DataContext != null)
            {
                mainViewModel = DataContext as MainViewModel;
            }
        }

        private void MainView_Activated(object? sender, EventArgs e)
        {
            if (mainViewModel != null)
            {
                mainViewModel.ActivatedExecute();
            }
        }

        private void MainView_Deactivated(object? sender, EventArgs e)
        {
            if (mainViewModel != null)
            {
                mainViewModel.DeactivatedExecute();
            }
        }

        private void MainView_StateChanged(object? sender, EventArgs e)
        {
            if (mainViewModel != null)
            {
                mainViewModel.WindowStateChanged();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (mainViewModel != null)
            {
                mainViewModel.RenderSizeChanged();
            }
        }

        private void MenuListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainViewModel != null)
            {
                // The original sender and arguments are passed to the view model unchanged.
                mainViewModel.MenuSelectionChanged(sender, e);
            }
        }
    }
}
