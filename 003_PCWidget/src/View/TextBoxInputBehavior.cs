/*
 * Restricts what a TextBox accepts according to the InputMode flags. Typed text, pasted text and
 * Space are each checked by building the text as it would be after the input (GetText) and passing
 * it to IsValidInput, and rejected input is dropped by marking the event handled or cancelling the
 * paste. Other flags act after the fact: TextChanged normalizes text to half width, while losing
 * focus or a left press reaching the hosting window fills in a blank value and raises text below
 * MinValue. Enter only runs EnterInputEventCommand. The window handler is hooked on Loaded once a
 * window is found and removed on detach.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PCWidget.View
{
    /// <summary>
    /// TextBoxの入力ビヘイビア
    /// </summary>
    public partial class TextBoxInputBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Registered without metadata, so the command defaults to null and Enter then runs
        /// nothing.
        /// </summary>
        public static DependencyProperty EnterInputEventCommandProperty = DependencyProperty.Register(nameof(EnterInputEventCommand), typeof(ICommand), typeof(TextBoxInputBehavior));

        /// <summary>
        /// Matches an optional leading '#' followed by up to six hex digits, so partial codes such
        /// as "#" or "#1A" pass while typing and a seventh digit fails.
        /// </summary>
        [GeneratedRegex("^#?([0-9a-fA-F]{0,6})$")]
        private static partial Regex ColorCodeInputRegex();

        public TextBoxInputBehavior()
            : base()
        {
            this.InputMode = TextBoxInputMode.None;
            this.Format = TextBoxInputFormat.None;
        }

        /// <summary>
        /// 入力モード
        /// </summary>
        public TextBoxInputMode InputMode { get; set; }

        /// <summary>
        /// テキスト最大桁数
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// テキスト最大値
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// テキスト最小値
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// 空白時値
        /// </summary>
        public string BlankValue { get; set; }

        /// <summary>
        /// 入力フォーマット
        /// </summary>
        public TextBoxInputFormat Format { get; set; }

        /// <summary>
        /// テキスト内のEnterキー入力でCommandを呼び出す
        /// </summary>
        public ICommand EnterInputEventCommand
        {
            get { return (ICommand)GetValue(EnterInputEventCommandProperty); }
            set { SetValue(EnterInputEventCommandProperty, value); }
        }

        /// <summary>
        /// 動作がアタッチされた時
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += this.AssociatedObjectPreviewTextInput;
            this.AssociatedObject.PreviewKeyDown += this.AssociatedObjectPreviewKeyDown;
            this.AssociatedObject.TextChanged += this.AssociatedObjectTextChanged;
            this.AssociatedObject.LostFocus += this.AssociatedObject_LostFocus;
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;

            // Paste does not raise PreviewTextInput, so pasted text is checked through the
            // DataObject pasting event instead.
            DataObject.AddPastingHandler(this.AssociatedObject, this.Pasting);
        }

        /// <summary>
        /// 動作がデタッチされた時
        /// </summary>
        protected override void OnDetaching()
        {
            DataObject.RemovePastingHandler(this.AssociatedObject, this.Pasting);;
            this.AssociatedObject.PreviewKeyDown -= this.AssociatedObjectPreviewKeyDown;
            this.AssociatedObject.PreviewTextInput -= this.AssociatedObjectPreviewTextInput;
            this.AssociatedObject.TextChanged -= this.AssociatedObjectTextChanged;
            this.AssociatedObject.LostFocus -= this.AssociatedObject_LostFocus;

            // Undoes the subscription made in AssociatedObject_Loaded when a window can still be
            // found.
            var parentWindow = Window.GetWindow(this.AssociatedObject);
            if (parentWindow != null)
            {
                parentWindow.MouseLeftButtonDown -= Window_MouseLeftButtonDown;
            }

            base.OnDetaching();
        }

        /// <summary>
        /// add event handler to check pasting value
        /// </summary>
        private void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Any data that is not a string is cancelled outright; string data is checked as if it
            // were typed at the caret over the selection.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                // Get pasted data
                string pastedText = (string)e.DataObject.GetData(typeof(string));

                // Check if pasting is valid
                if (!this.IsValidInput(this.GetText(pastedText)))
                {
                    // Cancel command
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                // Cancel command
                e.CancelCommand();
            }
        }

        /// <summary>
        /// スペースキーとEnterキーの挙動を制御する
        /// </summary>
        private void AssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is tested by inserting a single space into the prospective text; with
            // DigitInput, for example, the space fails Char.IsDigit and the key is suppressed.
            if (e.Key == Key.Space)
            {
                if (!this.IsValidInput(this.GetText(" ")))
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.Enter)
            {
                // The KeyEventArgs is passed as the parameter to both CanExecute and Execute; the
                // key event is not marked handled, so Enter still reaches the TextBox.
                if (this.EnterInputEventCommand?.CanExecute(e) == true)
                {
                    this.EnterInputEventCommand?.Execute(e);
                }
            }
        }

        /// <summary>
        /// テキスト入力で入力制御を行う
        /// </summary>
        private void AssociatedObjectPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //e.Textで押下キーが来る(押下キー１つつ来る)
            //フォーマットをチェックし可否を決める。
            if (!this.IsValidInput(this.GetText(e.Text)))
            {
                e.Handled = true;

                //NumberDecimal除外条件　"." マイナスは除外条件。
                if (this.InputMode.HasFlag(TextBoxInputMode.DecimalInput))
                {
                    //入力と同時に他全角.があった場合回避。半角化で対応。
                    if (this.GetText(e.Text).Count(t => t == '.') > 1 && e.Text == ".")
                    {
                        // When a second '.' is rejected, the caret jumps to just after the
                        // existing one; for example, under a culture whose decimal point is '.',
                        // typing '.' at the end of "1.5" moves the caret to index 2.
                        this.AssociatedObject.CaretIndex = this.AssociatedObject.Text.IndexOf('.') + 1;
                    }
                }
            }
        }

        /// <summary>
        /// テキスト変更処理
        /// </summary>
        private void AssociatedObjectTextChanged(object sender, TextChangedEventArgs e)
        {
            //.Textでキャストして利用しているので、AssociatedObjectPreviewTextInput以外にPasteや、Copyでも変換できるようにここに記載する。
            if (this.InputMode.HasFlag(TextBoxInputMode.ToHalfWidth))
            {
                // FormKC normalization turns full-width letters and digits into their ASCII forms,
                // for example "１２" into "12", and here it also covers text that was pasted or set
                // from code.
                this.AssociatedObject.Text = this.AssociatedObject.Text.Normalize(NormalizationForm.FormKC);
            }
        }

        /// <summary>
        /// 現在のテキストを取得
        /// </summary>
        /// <returns></returns>
        private string GetText(string input)
        {
            // Builds the would-be text by removing the selection and then inserting the input at
            // CaretIndex; for example, "12" with no selection, the caret at the end and input "3"
            // gives "123".
            return this.AssociatedObject.Text
                .Remove(this.AssociatedObject.SelectionStart, this.AssociatedObject.SelectionLength)
                .Insert(this.AssociatedObject.CaretIndex, input);
        }

        /// <summary>
        /// 有効な入力かどうか
        /// </summary>
        /// <param name="input">入力後のテキスト</param>
        /// <returns>True:有効なら、False:無効なら</returns>
        private bool IsValidInput(string input)
        {
            bool result = true;

            // Normalizing first makes the checks below judge full-width characters by their
            // half-width forms.
            if (this.InputMode.HasFlag(TextBoxInputMode.ToHalfWidth))
            {
                input = input.Normalize(NormalizationForm.FormKC);
            }

            //文字列長チェック
            if (this.InputMode.HasFlag(TextBoxInputMode.Length))
            {
                // This assigns rather than combines, so it sets the base result that the later
                // checks narrow with &=; with MaxLength left at 0, only empty text is allowed.
                result = input.Length <= this.MaxLength;
            }

            //整数のみに制限
            if (this.InputMode.HasFlag(TextBoxInputMode.DigitInput))
            {
                //Enumerable.Allで長さ次第では、CPU使用率が平均を超えることがある。
                result &= input.ToCharArray().All(Char.IsDigit);
            }
            //少数のみに制限
            else if (this.InputMode.HasFlag(TextBoxInputMode.DecimalInput))
            {
                //10進数で入力できる文字=符号、桁区切り記号 (,)、正符号、負符号、小数点記号 (.)、通貨記号 ($)
                //AllowDecimalPointは小数点、AllowThousands(1,000)桁区切りは除外
                //入力時に全角.が解析されるので、CurrentCultureで対応。
                var ret = decimal.TryParse(input, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var v);
                // The parsed value is discarded; only whether parsing succeeds matters, and empty
                // text fails.
                result &= ret;
            }
            else if (this.InputMode.HasFlag(TextBoxInputMode.HexColorCode))
            {
                // 16進数以外がきたら弾く
                // ^#?([0-9a-fA-F]{0,6})$
                var regex = ColorCodeInputRegex();
                // The three format checks are exclusive: DigitInput wins over DecimalInput, which
                // wins over HexColorCode, and only the first flag that is set is tested.
                result &= regex.IsMatch(input);
            }

            //最大値
            if (this.InputMode.HasFlag(TextBoxInputMode.MaxValue))
            {
                //MaxValueを超えたら、MaxValueを代入処理したいが、この時点ではまだ入力が保留しているので、
                //代入処理ができない。そこで、各キー押下イベントでの入力制限を行う時にMaxValueが発動されたら、
                //MaxValueをテキストに代入する処理を行っている。
                if (double.TryParse(input, out var dblVal))
                {
                    // Reaching MaxValue writes it into the text directly, and the typed key is
                    // then refused so it does not go in after the clamp.
                    if (dblVal >= this.MaxValue)
                    {
                        // Example: with MaxValue 100 and text "10", typing "0" gives 100, so the
                        // text becomes "100" and the "0" is refused; this also happens during the
                        // paste and Space checks.
                        this.AssociatedObject.Text = this.MaxValue.ToString();
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// フォーカスが外れた
        /// </summary>
        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            // Blank text is replaced by BlankValue before the minimum check runs, so a BlankValue
            // below MinValue is raised as well.
            if (this.InputMode.HasFlag(TextBoxInputMode.BlankValue))
            {
                if (string.IsNullOrEmpty(this.AssociatedObject.Text))
                {
                    this.AssociatedObject.Text = this.BlankValue;
                }
            }
            // 最小値より小さかったら置換する
            if (this.InputMode.HasFlag(TextBoxInputMode.MinValue))
            {
                // Text that does not parse as a number is left unchanged; with MinValue 1, for
                // example, "0" becomes "1".
                if(double.TryParse(this.AssociatedObject.Text, out var val))
                {
                    if(val < this.MinValue)
                    {
                        this.AssociatedObject.Text = this.MinValue.ToString();
                    }
                }
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            var parentWindow = Window.GetWindow(this.AssociatedObject);
            if (parentWindow != null)
            {
                // The handler unsubscribes only once a window is found; while the TextBox has no
                // window, it tries again on each Loaded.
                this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
                parentWindow.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Applies the blank and minimum fixes, plus half-width normalization, whenever a left
        /// press reaches the hosting window, so they also take effect without the TextBox losing
        /// focus.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.InputMode.HasFlag(TextBoxInputMode.BlankValue))
            {
                if (string.IsNullOrEmpty(this.AssociatedObject.Text))
                {
                    this.AssociatedObject.Text = this.BlankValue;
                }
            }
            if (this.InputMode.HasFlag(TextBoxInputMode.ToHalfWidth))
            {
                this.AssociatedObject.Text = this.AssociatedObject.Text.Normalize(NormalizationForm.FormKC);
            }
            // 最小値より小さかったら置換する
            if (this.InputMode.HasFlag(TextBoxInputMode.MinValue))
            {
                if (double.TryParse(this.AssociatedObject.Text, out var val))
                {
                    if (val < this.MinValue)
                    {
                        this.AssociatedObject.Text = this.MinValue.ToString();
                    }
                }
            }
        }
    }
}
