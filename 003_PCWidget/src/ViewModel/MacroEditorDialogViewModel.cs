namespace PCWidget.ViewModel;

using PCWidget.Communication;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Model;
using PCWidget.Properties;
using PCWidget.Utility;
using PCWidget.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

/// <summary>
/// Represents the view model for the macro editor dialog.
/// </summary>
public class MacroEditorDialogViewModel : DialogViewModelBase
{
    private static readonly int maxActions = 100;
    private static readonly double maxSeconds = 60;

    private static readonly Dictionary<ScanCodeInfo, STANDARD_KEY> scanCodes = new()
    {
        { new(0x01, 0), STANDARD_KEY.ESC },
        { new(0x02, 0), STANDARD_KEY.ALPHANUMERIC_1 },
        { new(0x03, 0), STANDARD_KEY.ALPHANUMERIC_2 },
        { new(0x04, 0), STANDARD_KEY.ALPHANUMERIC_3 },
        { new(0x05, 0), STANDARD_KEY.ALPHANUMERIC_4 },
        { new(0x06, 0), STANDARD_KEY.ALPHANUMERIC_5 },
        { new(0x07, 0), STANDARD_KEY.ALPHANUMERIC_6 },
        { new(0x08, 0), STANDARD_KEY.ALPHANUMERIC_7 },
        { new(0x09, 0), STANDARD_KEY.ALPHANUMERIC_8 },
        { new(0x0a, 0), STANDARD_KEY.ALPHANUMERIC_9 },
        { new(0x0b, 0), STANDARD_KEY.ALPHANUMERIC_0 },
        { new(0x0c, 0), STANDARD_KEY.MINUS },
        { new(0x0d, 0), STANDARD_KEY.EQUALS },
        { new(0x0e, 0), STANDARD_KEY.BACKSPACE },
        { new(0x0f, 0), STANDARD_KEY.TAB },
        { new(0x10, 0), STANDARD_KEY.Q },
        { new(0x11, 0), STANDARD_KEY.W },
        { new(0x12, 0), STANDARD_KEY.E },
        { new(0x13, 0), STANDARD_KEY.R },
        { new(0x14, 0), STANDARD_KEY.T },
        { new(0x15, 0), STANDARD_KEY.Y },
        { new(0x16, 0), STANDARD_KEY.U },
        { new(0x17, 0), STANDARD_KEY.I },
        { new(0x18, 0), STANDARD_KEY.O },
        { new(0x19, 0), STANDARD_KEY.P },
        { new(0x1a, 0), STANDARD_KEY.BRACKET_LEFT },
        { new(0x1b, 0), STANDARD_KEY.BRACKET_RIGHT },
        { new(0x1c, 0), STANDARD_KEY.ENTER },
        { new(0x1c, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.NUM_ENTER },
        { new(0x1d, 0), STANDARD_KEY.L_CTRL },
        { new(0x1d, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.R_CTRL },
        { new(0x1e, 0), STANDARD_KEY.A },
        { new(0x1f, 0), STANDARD_KEY.S },
        { new(0x20, 0), STANDARD_KEY.D },
        { new(0x21, 0), STANDARD_KEY.F },
        { new(0x22, 0), STANDARD_KEY.G },
        { new(0x23, 0), STANDARD_KEY.H },
        { new(0x24, 0), STANDARD_KEY.J },
        { new(0x25, 0), STANDARD_KEY.K },
        { new(0x26, 0), STANDARD_KEY.L },
        { new(0x27, 0), STANDARD_KEY.SEMICOLON },
        { new(0x28, 0), STANDARD_KEY.QUOTE },
        { new(0x29, 0), STANDARD_KEY.REVERSE_SINGLE_QUOTE },
        { new(0x2a, 0), STANDARD_KEY.L_SHIFT },
        { new(0x2b, 0), STANDARD_KEY.BACK_SLASH },
        { new(0x2c, 0), STANDARD_KEY.Z },
        { new(0x2d, 0), STANDARD_KEY.X },
        { new(0x2e, 0), STANDARD_KEY.C },
        { new(0x2f, 0), STANDARD_KEY.V },
        { new(0x30, 0), STANDARD_KEY.B },
        { new(0x31, 0), STANDARD_KEY.N },
        { new(0x32, 0), STANDARD_KEY.M },
        { new(0x33, 0), STANDARD_KEY.COMMA },
        { new(0x34, 0), STANDARD_KEY.PERIOD },
        { new(0x35, 0), STANDARD_KEY.SLASH },
        { new(0x35, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.NUM_SLASH },
        { new(0x36, 0), STANDARD_KEY.R_SHIFT },
        { new(0x37, 0), STANDARD_KEY.NUM_ASTERISK },
        { new(0x37, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.PRINT },
        { new(0x38, 0), STANDARD_KEY.L_ALT },
        { new(0x38, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.R_ALT },
        { new(0x39, 0), STANDARD_KEY.SPACE },
        { new(0x3a, 0), STANDARD_KEY.CAP },
        { new(0x3b, 0), STANDARD_KEY.F1 },
        { new(0x3c, 0), STANDARD_KEY.F2 },
        { new(0x3d, 0), STANDARD_KEY.F3 },
        { new(0x3e, 0), STANDARD_KEY.F4 },
        { new(0x3f, 0), STANDARD_KEY.F5 },
        { new(0x40, 0), STANDARD_KEY.F6 },
        { new(0x41, 0), STANDARD_KEY.F7 },
        { new(0x42, 0), STANDARD_KEY.F8 },
        { new(0x43, 0), STANDARD_KEY.F9 },
        { new(0x44, 0), STANDARD_KEY.F10 },
        { new(0x45, 0), STANDARD_KEY.PAUSE },
        { new(0x45, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.NUM_LOCK },
        { new(0x46, 0), STANDARD_KEY.SCROLL },
        { new(0x46, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.PAUSE },
        { new(0x47, 0), STANDARD_KEY.NUM_7 },
        { new(0x47, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.HOME },
        { new(0x48, 0), STANDARD_KEY.NUM_8 },
        { new(0x48, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.UP_ARROW },
        { new(0x49, 0), STANDARD_KEY.NUM_9 },
        { new(0x49, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.PGUP },
        { new(0x4a, 0), STANDARD_KEY.NUM_MINUS },
        { new(0x4b, 0), STANDARD_KEY.NUM_4 },
        { new(0x4b, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.L_ARROW },
        { new(0x4c, 0), STANDARD_KEY.NUM_5 },
        { new(0x4d, 0), STANDARD_KEY.NUM_6 },
        { new(0x4d, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.R_ARROW },
        { new(0x4e, 0), STANDARD_KEY.NUM_PLUS },
        { new(0x4f, 0), STANDARD_KEY.NUM_1 },
        { new(0x4f, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.END },
        { new(0x50, 0), STANDARD_KEY.NUM_2 },
        { new(0x50, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.DN_ARROW },
        { new(0x51, 0), STANDARD_KEY.NUM_3 },
        { new(0x51, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.PGDN },
        { new(0x52, 0), STANDARD_KEY.NUM_0 },
        { new(0x52, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.INSERT },
        { new(0x53, 0), STANDARD_KEY.NUM_PERIOD },
        { new(0x53, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.DEL },
        { new(0x54, 0), STANDARD_KEY.PRINT },
        { new(0x56, 0), STANDARD_KEY.RESERVE_2 },
        { new(0x57, 0), STANDARD_KEY.F11 },
        { new(0x58, 0), STANDARD_KEY.F12 },
        { new(0x5b, KBDLLHOOK.LLKHF_EXTENDED), STANDARD_KEY.L_WIN },
        { new(0x64, 0), STANDARD_KEY.F13 },
        { new(0x65, 0), STANDARD_KEY.F14 },
        { new(0x66, 0), STANDARD_KEY.F15 },
        { new(0x67, 0), STANDARD_KEY.F16 },
        { new(0x68, 0), STANDARD_KEY.F17 },
        { new(0x69, 0), STANDARD_KEY.F18 },
        { new(0x6a, 0), STANDARD_KEY.F19 },
        { new(0x6b, 0), STANDARD_KEY.F20 },
        { new(0x6c, 0), STANDARD_KEY.F21 },
        { new(0x6d, 0), STANDARD_KEY.F22 },
        { new(0x6e, 0), STANDARD_KEY.F23 },
        { new(0x70, 0), STANDARD_KEY.RESERVE_23 },
        { new(0x73, 0), STANDARD_KEY.RESERVE_22 },
        { new(0x76, 0), STANDARD_KEY.F24 },
        { new(0x79, 0), STANDARD_KEY.RESERVE_25 },
        { new(0x7b, 0), STANDARD_KEY.RESERVE_26 },
        { new(0x7d, 0), STANDARD_KEY.RESERVE_24 },
    };

    /// <summary>
    /// Gets the list of macro key types.
    /// </summary>
    public static ComboBoxItemInfo<MACRO_KEY_TYPE>[] MacroKeyTypes { get; } =
    [
        new(MACRO_KEY_TYPE.KEYBOARD, StringResources.STR_NARRATION_KEYBOARD, new BitmapImage(new Uri("/Resources/ICN_MACRO_KEY.png", UriKind.Relative))),
        new(MACRO_KEY_TYPE.MOUSE, StringResources.STR_NARRATION_MOUSE, new BitmapImage(new Uri("/Resources/ICN_MACRO_MOUSE.png", UriKind.Relative))),
    ];

    /// <summary>
    /// Gets the list of mouse buttons.
    /// </summary>
    public static ComboBoxItemInfo<byte>[] MouseButtons { get; } =
    [
        new(1, StringResources.STR_MOUSE_BUTTON_L),
        new(2, StringResources.STR_MOUSE_BUTTON_R),
        new(4, StringResources.STR_MOUSE_BUTTON_SCLOLL),
        new(8, StringResources.STR_MOUSE_BUTTON_4),
        new(16, StringResources.STR_MOUSE_BUTTON_5),
    ];

    private Win32API.HookProc keyboardHookProc;
    private Win32API.HookProc mouseHookProc;
    private DispatcherTimer timer;
    private DateTime startTime;
    private bool isRecording;
    private IntPtr keyboardHook = IntPtr.Zero;
    private IntPtr mouseHook = IntPtr.Zero;
    private bool isAddButtonEnabled = true;
    private bool isKeyboardMostRecentInputDevice;
    private bool isFocusChanging;
    private int selectedIndex = -1;
    private string? focusedColumn;

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroEditorDialogViewModel"/> class.
    /// </summary>
    public MacroEditorDialogViewModel()
    {
        // The hook delegates are kept in fields so they live as long as the view model. The native
        // hooks hold only a function pointer, and a delegate collected by the garbage collector
        // would leave that pointer dangling.
        this.keyboardHookProc = this.KeyboardHookProc;
        this.mouseHookProc = this.MouseHookProc;
        this.timer = new DispatcherTimer();
        this.timer.Interval = TimeSpan.FromSeconds(maxSeconds);
        this.timer.Tick += this.Timer_Tick;
    }

    /// <summary>
    /// Gets a value indicating whether is recording.
    /// </summary>
    public bool IsRecording
    {
        get => this.isRecording;
        set => this.SetProperty(ref this.isRecording, value);
    }

    /// <summary>
    /// Gets a value indicating whether is add button enabled.
    /// </summary>
    public bool IsAddButtonEnabled
    {
        get => this.isAddButtonEnabled;
        set => this.SetProperty(ref this.isAddButtonEnabled, value);
    }

    /// <summary>
    /// Gets a value indicating whether the most recent input device is the keyboard.
    /// </summary>
    public bool IsKeyboardMostRecentInputDevice
    {
        get => this.isKeyboardMostRecentInputDevice;
        set => this.SetProperty(ref this.isKeyboardMostRecentInputDevice, value);
    }

    /// <summary>
    /// Gets a value indicating whether the focus state of the keyboard device is changing.
    /// </summary>
    public bool IsFocusChanging
    {
        get => this.isFocusChanging;
        set => this.SetProperty(ref this.isFocusChanging, value);
    }

    /// <summary>
    /// Gets the index of the selected item in the ListBox or selects the item with the specified index.
    /// </summary>
    public int SelectedIndex
    {
        get => this.selectedIndex;
        set => this.SetProperty(ref this.selectedIndex, value);
    }

    /// <summary>
    /// Gets the name of the focused column.
    /// </summary>
    public string? FocusedColumn
    {
        get => this.focusedColumn;
        set => this.SetProperty(ref this.focusedColumn, value);
    }

    /// <summary>
    /// Gets the command that handles the OK action.
    /// </summary>
    public RelayCommand OKCommand => new(
        (_) =>
        {
            if (this.CheckActions())
            {
                // The dialog closes with OK only when no key or button is left pressed.
                this.Result = true;
                this.CallbackParam = DialogCallbackParam.OK;
                this.CloseWindow = true;
            }
            else
            {
                var messageArgs = new StandardMessageDialogMessageArgs(StringResources.STR_MSG_ERROR_MACRO_NOT_RELEASE, "SID_MSG_ERROR_MACRO_NOT_RELEASE");
                this.ShowMessageDialog(messageArgs, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
            }
        });

    /// <summary>
    /// Gets the command that handles the cancel action.
    /// </summary>
    public RelayCommand CancelCommand => new(
        (_) =>
        {
            this.Result = false;
            this.CallbackParam = DialogCallbackParam.Cancel;
            this.CloseWindow = true;
        });

    /// <summary>
    /// Gets the command that handles the add action.
    /// </summary>
    public RelayCommand AddCommand => new(
        (x) =>
        {
            if (this.ExParam is MacroEditorDialogParam param)
            {
                var action = new MacroAction
                {
                    KeyStatus = MACRO_KEY_STATUS.KEY_MAKE,
                    TimeInterval = 100,
                };
                if (x is ListBoxItem item)
                {
                    if (FindFrameworkElement.GetVisualTreeParent(item, typeof(ListBox)) is ListBox listBox)
                    {
                        // The new step goes in before the item whose button was clicked, and focus
                        // then moves to that new item's add button.
                        var index = listBox.ItemContainerGenerator.IndexFromContainer(item);

                        // Inserting an item into the bound collection automatically updates the ListBox
                        param.Actions.Insert(index, action);
                        this.SetFocus(listBox, index, "AddButton");
                    }
                }
                else
                {
                    // Add an item will automatically trigger the collection changed event.
                    param.Actions.Add(action);
                    (this.DialogPage as MacroEditorDialog)?.ScrollViewer.ScrollToEnd();
                }

                this.UpdateActions();
            }
        });

    /// <summary>
    /// Gets the command that handles the delete action.
    /// </summary>
    public RelayCommand DeleteCommand => new(
        (x) =>
        {
            if (this.ExParam is MacroEditorDialogParam param)
            {
                if (x is ListBoxItem item)
                {
                    if (FindFrameworkElement.GetVisualTreeParent(item, typeof(ListBox)) is ListBox listBox)
                    {
                        var index = listBox.ItemContainerGenerator.IndexFromContainer(item);

                        // Removing an item from the bound collection automatically updates the ListBox
                        param.Actions.RemoveAt(index);
                        // When the last item is removed, focus moves to the new last item.
                        // Deleting the only item gives -1, so no focus is set.
                        if (index == param.Actions.Count)
                        {
                            index--;
                        }

                        if (index >= 0)
                        {
                            this.SetFocus(listBox, index, "DeleteButton");
                        }
                    }
                }
                else
                {
                    var accept = true;
                    // Clearing every step asks for confirmation only while the stored setting
                    // allows the dialog.
                    if (RegistryData.CanDisplayMacroClearDialog)
                    {
                        var messageArgs = new StandardMessageDialogMessageArgs(StringResources.STR_CHECK_DELETE_ALL_MACROS, "SID_MSG_CHECK_DELETE_ALL_MACROS");
                        this.ShowMessageDialog(messageArgs, MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.Cancel, new StandardMessageDialogCheckBoxArgs(StringResources.STR_DO_NOT_SHOW, false));
                        if (this.StandardDialogExParam is StandardMessageDialogCheckBoxArgs checkBoxArgs)
                        {
                            // A ticked "do not show" box turns off this confirmation for later
                            // clears.
                            RegistryData.CanDisplayMacroClearDialog = !checkBoxArgs.Value;
                        }

                        // A closed or undecided message dialog (null result) counts as Cancel, so
                        // the list is kept.
                        accept = this.StandardDialogResult ?? false;
                    }

                    if (accept)
                    {
                        param.Actions.Clear();
                    }
                }

                this.UpdateActions();
            }
        });

    /// <summary>
    /// Gets the command that handles the record action.
    /// </summary>
    public RelayCommand RecordCommand => new(
        (_) =>
        {
            if (!this.IsRecording)
            {
                this.StartRecording();
            }
            else
            {
                this.StopRecording();
            }
        });

    /// <summary>
    /// Gets the command that handles the got focus action.
    /// </summary>
    public RelayCommand GotFocusCommand => new(this.GotFocus);

    /// <summary>
    /// Gets the command that handles the key type changed action.
    /// </summary>
    public RelayCommand KeyTypeChangedCommand => new(
        (x) =>
        {
            if (x is MacroAction action)
            {
                if (action.MacroKeyType == MACRO_KEY_TYPE.MOUSE)
                {
                    // Switching to mouse selects code 1, the left button in MouseButtons.
                    // Switching back to keyboard resets the code to 0.
                    action.KeyCode = 1;
                }
                else
                {
                    action.KeyCode = 0;
                }
            }
        });

    /// <inheritdoc/>
    public override void OnDialogOpening()
    {
        this.UpdateActions();
        // The low-level hooks see input system-wide from the moment the dialog opens, which allows
        // recording and key-code capture.
        this.keyboardHook = Win32API.SetWindowsHookExW(Win32API.WH_KEYBOARD_LL, this.keyboardHookProc, Marshal.GetHINSTANCE(this.GetType().Module), 0);
        this.mouseHook = Win32API.SetWindowsHookExW(Win32API.WH_MOUSE_LL, this.mouseHookProc, Marshal.GetHINSTANCE(this.GetType().Module), 0);
        this.DialogPage!.PreviewMouseDown += this.DialogPage_InputEvent;
        this.DialogPage.PreviewKeyDown += this.DialogPage_InputEvent;
        this.DialogPage.PreviewMouseUp += this.DialogPage_InputEvent;
        this.DialogPage.PreviewKeyUp += this.DialogPage_InputEvent;
    }

    /// <inheritdoc/>
    protected override void OnDialogClosing()
    {
        // Recording is stopped before the hooks are removed, so the timer cannot fire after the
        // dialog is gone.
        this.StopRecording();
        if (this.mouseHook != IntPtr.Zero)
        {
            Win32API.UnhookWindowsHookEx(this.mouseHook);
            this.mouseHook = IntPtr.Zero;
        }

        if (this.keyboardHook != IntPtr.Zero)
        {
            Win32API.UnhookWindowsHookEx(this.keyboardHook);
            this.keyboardHook = IntPtr.Zero;
        }

        this.DialogPage!.PreviewKeyUp -= this.DialogPage_InputEvent;
        this.DialogPage.PreviewMouseUp -= this.DialogPage_InputEvent;
        this.DialogPage.PreviewKeyDown -= this.DialogPage_InputEvent;
        this.DialogPage.PreviewMouseDown -= this.DialogPage_InputEvent;
    }

    private void DialogPage_InputEvent(object sender, InputEventArgs e)
    {
        // This tracks whether the latest input came from the keyboard or the mouse. It is
        // refreshed on every press and release inside the dialog.
        this.IsKeyboardMostRecentInputDevice = InputManager.Current.MostRecentInputDevice is KeyboardDevice;
    }

    private void StartRecording()
    {
        if (!this.IsRecording)
        {
            this.IsRecording = true;
            // Clearing focus keeps recorded keystrokes from also editing a focused key-code text
            // box.
            Keyboard.ClearFocus();
            this.startTime = DateTime.Now;
            this.timer.Start();
        }
    }

    private void StopRecording()
    {
        if (this.IsRecording)
        {
            this.timer.Stop();
            this.UpdateActions();
            this.IsRecording = false;
        }
    }

    private void SetFocus(ListBox listBox, int index, string name)
    {
        this.IsFocusChanging = true;
        #pragma warning disable VSTHRD001
        // Two dispatches at Input priority are needed. The first lets the selection and the
        // collection change take effect. The second runs after the ListBox has generated the
        // container, so ContainerFromIndex can find it. IsFocusChanging stays true for that whole
        // span.
        Application.Current.Dispatcher.InvokeAsync(() =>
        {
            this.SelectedIndex = index;
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (listBox.ItemContainerGenerator.ContainerFromIndex(index) is ListBoxItem listBoxItem)
                {
                    var element = FindFrameworkElement.FindChildByName<FrameworkElement>(listBoxItem, name);
                    element!.Focus();
                }

                this.IsFocusChanging = false;
            }, DispatcherPriority.Input);
        }, DispatcherPriority.Input);
        #pragma warning restore VSTHRD001
    }

    private void UpdateActions()
    {
        if (this.ExParam is MacroEditorDialogParam param)
        {
            for (var i = 0; i < param.Actions.Count; i++)
            {
                // Action numbers are 1-based and are rebuilt from list order after every add,
                // delete or clear.
                param.Actions[i].ActionNumber = i + 1;
            }

            // Adding is disabled once the list holds maxActions (100) steps. Recording enforces
            // the same limit in AddAction.
            this.IsAddButtonEnabled = param.Actions.Count < maxActions;
        }
    }

    private void GotFocus(object? x)
    {
        if (x is ListBoxItem item)
        {
            item.IsSelected = true;
        }
        else
        {
            // Focus outside any list item clears the selection.
            this.SelectedIndex = -1;
        }

        // The focused column is the name of the focused element. It becomes null when nothing
        // named has focus.
        this.FocusedColumn = (Keyboard.FocusedElement as FrameworkElement)?.Name;
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        this.StopRecording();
        if (this.ExParam is MacroEditorDialogParam param)
        {
            StandardMessageDialogMessageArgs messageArgs;
            // The message differs depending on whether anything was recorded before the idle
            // timeout.
            if (param.Actions.Count == 0)
            {
                messageArgs = new StandardMessageDialogMessageArgs(StringResources.STR_MSG_ERROR_MACRO_TIMEOUT_NO_INPUT, "SID_MSG_ERROR_MACRO_TIMEOUT_NO_INPUT");
            }
            else
            {
                messageArgs = new StandardMessageDialogMessageArgs(StringResources.STR_MSG_ERROR_MACRO_TIMEOUT, "SID_MSG_ERROR_MACRO_TIMEOUT");
            }

            this.ShowMessageDialog(messageArgs, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
        }
    }

    private IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
        var kbhooks = Marshal.PtrToStructure<Win32API.KBDLLHOOKSTRUCT>(lParam);
        var keyCode = this.GetKeyCode(kbhooks);
        if (keyCode != null)
        {
            switch ((int)wParam)
            {
                case Win32API.WM_KEYDOWN:
                case Win32API.WM_SYSKEYDOWN:
                    if (this.IsRecording)
                    {
                        this.AddAction(MACRO_KEY_TYPE.KEYBOARD, (byte)keyCode, MACRO_KEY_STATUS.KEY_MAKE);
                        // Returning nonzero swallows key-downs while recording, so the keys reach
                        // neither this dialog nor other applications. Key-ups are recorded but
                        // still passed on.
                        return 1;
                    }
                    else if (Keyboard.FocusedElement is KeyboardKeyCodeTextBox textbox)
                    {
                        if (textbox.IsEditing)
                        {
                            if (textbox.DataContext is MacroAction action)
                            {
                                // The key is captured from the hook, so keys that WPF would handle
                                // itself, such as Tab, can also be assigned.
                                action.KeyCode = (byte)keyCode;
                                textbox.IsEditing = false;
                            }
                        }
                        else
                        {
                            // On a key-code box that is not editing, Space enters edit mode. The
                            // next recognised key-down is then stored as the key code and ends
                            // editing.
                            if (keyCode == STANDARD_KEY.SPACE)
                            {
                                textbox.IsEditing = true;
                            }
                        }
                    }

                    break;

                case Win32API.WM_KEYUP:
                case Win32API.WM_SYSKEYUP:
                    if (this.IsRecording)
                    {
                        this.AddAction(MACRO_KEY_TYPE.KEYBOARD, (byte)keyCode, MACRO_KEY_STATUS.KEY_BREAK);
                    }

                    break;
            }
        }

        // Every event, including ones this dialog did not record, is passed on down the hook
        // chain.
        return Win32API.CallNextHookEx(this.keyboardHook, nCode, wParam, lParam);
    }

    private IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (this.IsRecording)
        {
            // A left press over the record button is not recorded, so the click that stops
            // recording leaves no step. Its release is then dropped by the state check in
            // AddAction, because the left button already counts as released.
            if ((int)wParam != Win32API.WM_LBUTTONDOWN || (this.DialogPage as MacroEditorDialog)?.RecordButton?.IsMouseOver != true)
            {
                MACRO_KEY_STATUS keyStatus;
                switch ((int)wParam)
                {
                    case Win32API.WM_LBUTTONDOWN:
                    case Win32API.WM_RBUTTONDOWN:
                    case Win32API.WM_MBUTTONDOWN:
                    case Win32API.WM_XBUTTONDOWN:
                        keyStatus = MACRO_KEY_STATUS.KEY_MAKE;
                        break;
                    default:
                        // Mouse messages that are not button presses, such as moves and wheel
                        // events, also become KEY_BREAK here. The next switch records only button
                        // messages, so those others are ignored.
                        keyStatus = MACRO_KEY_STATUS.KEY_BREAK;
                        break;
                }

                switch ((int)wParam)
                {
                    case Win32API.WM_LBUTTONDOWN:
                    case Win32API.WM_LBUTTONUP:
                        this.AddAction(MACRO_KEY_TYPE.MOUSE, 1, keyStatus);
                        break;

                    case Win32API.WM_RBUTTONDOWN:
                    case Win32API.WM_RBUTTONUP:
                        this.AddAction(MACRO_KEY_TYPE.MOUSE, 2, keyStatus);
                        break;

                    case Win32API.WM_MBUTTONDOWN:
                    case Win32API.WM_MBUTTONUP:
                        this.AddAction(MACRO_KEY_TYPE.MOUSE, 4, keyStatus);
                        break;

                    case Win32API.WM_XBUTTONDOWN:
                    case Win32API.WM_XBUTTONUP:
                        var msllHookStruct = Marshal.PtrToStructure<Win32API.MSLLHOOKSTRUCT>(lParam);
                        // For X buttons the high word of mouseData tells which button changed. Bit
                        // 0x10000 maps to button 4 (code 8) and 0x20000 to button 5 (code 16).
                        if ((msllHookStruct.mouseData & 0x10000u) != 0)
                        {
                            this.AddAction(MACRO_KEY_TYPE.MOUSE, 8, keyStatus);
                        }

                        if ((msllHookStruct.mouseData & 0x20000u) != 0)
                        {
                            this.AddAction(MACRO_KEY_TYPE.MOUSE, 16, keyStatus);
                        }

                        break;
                }
            }
        }

        return Win32API.CallNextHookEx(this.mouseHook, nCode, wParam, lParam);
    }

    private STANDARD_KEY? GetKeyCode(Win32API.KBDLLHOOKSTRUCT data)
    {
        // The lookup key is the scan code plus only the extended flag, so other hook flags never
        // cause a lookup miss. A scan code missing from the table returns null, and the hook then
        // ignores the key.
        if (scanCodes.TryGetValue(new(data.scanCode, data.flags & KBDLLHOOK.LLKHF_EXTENDED), out var keyCode))
        {
            if (this.ExParam is MacroEditorDialogParam param)
            {
                switch (keyCode)
                {
                    case STANDARD_KEY.BACK_SLASH:
                        // Outside the US layout, the key at this scan code is stored as RESERVE_1
                        // instead of BACK_SLASH.
                        if (param.Language != MULTI_LANGUAGE.US)
                        {
                            keyCode = STANDARD_KEY.RESERVE_1;
                        }

                        break;

                    case STANDARD_KEY.RESERVE_2:
                        // RESERVE_2 is ignored for the US and JP layouts. The Japanese-only keys
                        // below are ignored for every layout except JP.
                        if (param.Language == MULTI_LANGUAGE.US || param.Language == MULTI_LANGUAGE.JP)
                        {
                            return null;
                        }

                        break;

                    case STANDARD_KEY.RESERVE_22:
                    case STANDARD_KEY.RESERVE_23:
                    case STANDARD_KEY.RESERVE_24:
                    case STANDARD_KEY.RESERVE_25:
                    case STANDARD_KEY.RESERVE_26:
                        if (param.Language != MULTI_LANGUAGE.JP)
                        {
                            return null;
                        }

                        break;
                }
            }

            return keyCode;
        }

        return null;
    }

    private void AddAction(MACRO_KEY_TYPE macroKeyType, byte keyCode, MACRO_KEY_STATUS keyStatus)
    {
        if (this.ExParam is MacroEditorDialogParam param)
        {
            // A step is added only when it changes the key's state. Auto-repeat key-downs match
            // the previous make and are dropped. A key with no earlier step counts as released, so
            // releasing a key that was held before recording started adds nothing.
            MACRO_KEY_STATUS actionKeyStatus = param.Actions.LastOrDefault(x => x.MacroKeyType == macroKeyType && x.KeyCode == keyCode)?.KeyStatus ?? MACRO_KEY_STATUS.KEY_BREAK;
            if (actionKeyStatus == keyStatus)
            {
                return;
            }

            // When a step would go past the limit, recording stops and a message is shown. The
            // step that triggered this is not added.
            if (param.Actions.Count >= maxActions)
            {
                this.StopRecording();
                StandardMessageDialogMessageArgs messageArgs = new(StringResources.STR_MSG_ERROR_MACRO_EXCEEDED, "SID_MSG_ERROR_MACRO_EXCEEDED");
                this.ShowMessageDialog(messageArgs, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK);
            }
            else
            {
                var currentTime = DateTime.Now;
                var interval = (currentTime - this.startTime).TotalMilliseconds;
                this.startTime = currentTime;
                // Restarting the timer on every recorded step makes maxSeconds an idle timeout
                // measured from the last input, not a limit on the whole recording.
                this.timer.Stop();
                this.timer.Start();

                var lastAction = param.Actions.LastOrDefault();
                if (lastAction != null)
                {
                    // The time since the previous event goes on the previous step, not the new
                    // one. For example, a press at 0 ms and a release at 250 ms give the press
                    // step a TimeInterval of 250. The newest step keeps the default interval until
                    // another event arrives. An idle gap of 60 s stops recording, so the interval
                    // stays near 60000 at most, which fits in a ushort (up to 65535).
                    lastAction.TimeInterval = (ushort)interval;
                }

                MacroAction action = new()
                {
                    ActionNumber = param.Actions.Count + 1,
                    MacroKeyType = macroKeyType,
                    KeyCode = keyCode,
                    KeyStatus = keyStatus,
                };
                param.Actions.Add(action);
                (this.DialogPage as MacroEditorDialog)?.ScrollViewer.ScrollToEnd();
            }
        }
    }

    private bool CheckActions()
    {
        if (this.ExParam is MacroEditorDialogParam param)
        {
            // The macro is valid only if, for every key type and code pair, the last step is a
            // release. For example, "A make, A break, B make" fails because B is left pressed. An
            // empty list passes.
            return
                param.Actions.GroupBy(x => new ValueTuple<MACRO_KEY_TYPE, byte>(x.MacroKeyType, x.KeyCode)).All(x => x.Last().KeyStatus == MACRO_KEY_STATUS.KEY_BREAK);
        }
        else
        {
            return true;
        }
    }
}
