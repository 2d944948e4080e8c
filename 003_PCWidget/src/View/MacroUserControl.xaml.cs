/*
 * Declares key symbol panels for the FR, NOR and DE layouts. Each passes its language to the
 * ListKeySymbolPanel base, supplies its key codes as lazily yielded sequences and gives every key
 * the same 28-unit width.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using System;
using System.Collections.Generic;
using Windows.UI.Popups;
using System.Windows;
using System.Windows.Controls;
using Windows.Storage;
using System.Linq.Expressions;
using System.Runtime;

namespace PCWidget.View
{
    //入力トリガーの表示文字列付属値。
    public class FRListKeySymbolPanel : ListKeySymbolPanel
    {
        public FRListKeySymbolPanel() : base(MULTI_LANGUAGE.FR) { }
        /// <summary>
        /// Two sequences: most keys first, then SLASH alone; NOR and DE yield a single sequence.
        /// </summary>
        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            // Collection expressions, built anew each time the iterator is enumerated.
            yield return [
            STANDARD_KEY.REVERSE_SINGLE_QUOTE,
            STANDARD_KEY.ALPHANUMERIC_1, STANDARD_KEY.ALPHANUMERIC_3, STANDARD_KEY.ALPHANUMERIC_4, STANDARD_KEY.ALPHANUMERIC_5,STANDARD_KEY.MINUS, STANDARD_KEY.ALPHANUMERIC_6,STANDARD_KEY.ALPHANUMERIC_8, STANDARD_KEY.EQUALS,STANDARD_KEY.BRACKET_LEFT, STANDARD_KEY.BRACKET_RIGHT,STANDARD_KEY.RESERVE_1,STANDARD_KEY.RESERVE_2,STANDARD_KEY.M,STANDARD_KEY.COMMA,STANDARD_KEY.PERIOD];
            yield return [STANDARD_KEY.SLASH];
        }
        /// <summary>
        /// Width does not depend on the key code: every listed key is 28 wide.
        /// </summary>
        protected override double GetKeyWidth(Enum keyCode)
        {
            return 28d;
        }
    }

    /// <summary>入力トリガーのキーの表示文字列と、付属値。</summary>
    public class NORListKeySymbolPanel : ListKeySymbolPanel
    {
        public NORListKeySymbolPanel() : base(MULTI_LANGUAGE.NOR) { }
        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            yield return [
                STANDARD_KEY.REVERSE_SINGLE_QUOTE, STANDARD_KEY.MINUS, STANDARD_KEY.EQUALS,STANDARD_KEY.BRACKET_RIGHT,
                STANDARD_KEY.RESERVE_1,STANDARD_KEY.RESERVE_2,STANDARD_KEY.COMMA,STANDARD_KEY.PERIOD,STANDARD_KEY.SLASH];
        }

        protected override double GetKeyWidth(Enum keyCode){
            return 28d;
        }
    }

    /// <summary>入力トリガーのキーの表示文字列と、付属値。</summary>
    public class DEListKeySymbolPanel : ListKeySymbolPanel
    {
        public DEListKeySymbolPanel() : base(MULTI_LANGUAGE.DE) { }
        /// <summary>
        /// DE lists NOR's keys without MINUS.
        /// </summary>
        protected override IEnumerable<IEnumerable<Enum>> GetKeyCodes()
        {
            yield return [
                STANDARD_KEY.REVERSE_SINGLE_QUOTE,  STANDARD_KEY.EQUALS,STANDARD_KEY.BRACKET_RIGHT,
                STANDARD_KEY.RESERVE_1,STANDARD_KEY.RESERVE_2,STANDARD_KEY.COMMA,STANDARD_KEY.PERIOD,STANDARD_KEY.SLASH];
        }

        protected override double GetKeyWidth(Enum keyCode){
            return 28d;
        }
    }
}
