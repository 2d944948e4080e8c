/*
 * Code-behind for a user control that exposes a title, help content, a click command, a visibility
 * switch for its question button and a top margin as dependency properties. These can therefore be
 * set or bound from XAML. Each CLR property only wraps GetValue and SetValue on its registered
 * field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace PCWidget.View;

public partial class SubTitleWithQuestionIconUserControl : UserControl
{
    public SubTitleWithQuestionIconUserControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to an empty string rather than null, so reading Title without setting it gives an
    /// empty string.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(SubTitleWithQuestionIconUserControl), new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty GuideClickedCommandProperty =
        DependencyProperty.Register(nameof(GuideClickedCommand), typeof(ICommand), typeof(SubTitleWithQuestionIconUserControl), new PropertyMetadata(null));

    /// <summary>
    /// Typed as object, so the help content can be text or any other object.
    /// </summary>
    public static readonly DependencyProperty HelpTextProperty =
        DependencyProperty.Register(nameof(HelpText), typeof(object), typeof(SubTitleWithQuestionIconUserControl), new PropertyMetadata(null));

    public static readonly DependencyProperty IsQuestionButtonVisibleProperty =
        DependencyProperty.Register(nameof(IsQuestionButtonVisible), typeof(bool), typeof(SubTitleWithQuestionIconUserControl), new PropertyMetadata(true));
    
    /// <summary>
    /// The default is written as 16d because PropertyMetadata requires a default that matches the
    /// registered double type; an int literal would be rejected at registration.
    /// </summary>
    public static readonly DependencyProperty UpperMarginProperty =
        DependencyProperty.Register(nameof(UpperMargin), typeof(double), typeof(SubTitleWithQuestionIconUserControl), new PropertyMetadata(16d));
    
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public ICommand GuideClickedCommand
    {
        get => (ICommand)GetValue(GuideClickedCommandProperty);
        set => SetValue(GuideClickedCommandProperty, value);
    }
    
    public object HelpText
    {
        get => GetValue(HelpTextProperty);
        set => SetValue(HelpTextProperty, value);
    }

    public bool IsQuestionButtonVisible
    {
        get => (bool)GetValue(IsQuestionButtonVisibleProperty);
        set => SetValue(IsQuestionButtonVisibleProperty, value);
    }

    public double UpperMargin
    {
        get => (double)GetValue(UpperMarginProperty);
        set => SetValue(UpperMarginProperty, value);
    }
}
