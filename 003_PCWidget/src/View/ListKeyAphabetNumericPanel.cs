/*
 * Defines the alphanumeric key lists for the US, FR and NOR layouts on top of ListKeyPanel. The
 * abstract class fixes the caption resource key and passes the layout's language to the base. Each
 * layout class returns its keys as rows, one inner sequence per row, and gives every key the width
 * 28. US and NOR select rows as ranges of STANDARD_KEY values, while FR lists its keys one by one.
 */
using System.Collections.Generic;
using System.Linq;
using PCWidget.Communication;

namespace PCWidget.View
{
    public abstract class ListKeyAphabetNumericPanel : ListKeyPanel
    {
        protected ListKeyAphabetNumericPanel(MULTI_LANGUAGE language) : base("STR_KEY_ASSIGNMENT_LIST_ALL_ALPHANUMERIC", language)
        {
        }
    }

    public class USListKeyAphabetNumericPanel : ListKeyAphabetNumericPanel
    {
        public USListKeyAphabetNumericPanel() : base(MULTI_LANGUAGE.US)
        {
        }

        protected override IEnumerable<IEnumerable<System.Enum>> GetKeyCodes()
        {
            var standardKeys = System.Enum.GetValues<STANDARD_KEY>();
            // Range filters rely on STANDARD_KEY's numeric order, since Enum.GetValues returns
            // members sorted by value; adding or renumbering a member inside a range changes which
            // keys appear in that row.
            yield return standardKeys.Where(k => STANDARD_KEY.A <= k && k <= STANDARD_KEY.P).Cast<System.Enum>();
            yield return standardKeys.Where(k => STANDARD_KEY.Q <= k && k <= STANDARD_KEY.ALPHANUMERIC_6).Cast<System.Enum>();
            yield return standardKeys.Where(k => STANDARD_KEY.ALPHANUMERIC_7 <= k && k <= STANDARD_KEY.ALPHANUMERIC_0).Cast<System.Enum>();
        }

        protected override double GetKeyWidth(System.Enum keyCode)
        {
            return 28;
        }
    }

    public class FRListKeyAphabetNumericPanel : ListKeyAphabetNumericPanel
    {
        public FRListKeyAphabetNumericPanel() : base(MULTI_LANGUAGE.FR)
        {
        }

        protected override IEnumerable<IEnumerable<System.Enum>> GetKeyCodes()
        {
            // Listed key by key in display order rather than by range, as two rows of 16 and 15
            // keys: this row starts with Q instead of A, the next starts with A and has Z before Y
            // and W after it.
            yield return new System.Enum[]
            {
                STANDARD_KEY.Q,
                STANDARD_KEY.B,
                STANDARD_KEY.C,
                STANDARD_KEY.D,
                STANDARD_KEY.E,
                STANDARD_KEY.F,
                STANDARD_KEY.G,
                STANDARD_KEY.H,
                STANDARD_KEY.I,
                STANDARD_KEY.J,
                STANDARD_KEY.K,
                STANDARD_KEY.L,
                STANDARD_KEY.SEMICOLON,
                STANDARD_KEY.N,
                STANDARD_KEY.O,
                STANDARD_KEY.P
            };
            yield return new System.Enum[]
            {
                STANDARD_KEY.A,
                STANDARD_KEY.R,
                STANDARD_KEY.S,
                STANDARD_KEY.T,
                STANDARD_KEY.U,
                STANDARD_KEY.V,
                STANDARD_KEY.Z,
                STANDARD_KEY.X,
                STANDARD_KEY.Y,
                STANDARD_KEY.W,
                STANDARD_KEY.ALPHANUMERIC_2,
                STANDARD_KEY.ALPHANUMERIC_7,
                STANDARD_KEY.ALPHANUMERIC_9,
                STANDARD_KEY.ALPHANUMERIC_0,
                STANDARD_KEY.QUOTE
            };
        }

        protected override double GetKeyWidth(System.Enum keyCode)
        {
            return 28;
        }
    }

    public class NORListKeyAphabetNumericPanel : ListKeyAphabetNumericPanel
    {
        /// <summary>
        /// Appended in this order after Z in the second NOR row, followed by digits 1 to 3.
        /// </summary>
        static readonly IReadOnlyCollection<STANDARD_KEY> INCLUDE_UNIQUE_KEYS = new[]
        {
            STANDARD_KEY.BRACKET_LEFT,
            STANDARD_KEY.QUOTE,
            STANDARD_KEY.SEMICOLON
        };

        public NORListKeyAphabetNumericPanel() : base(MULTI_LANGUAGE.NOR)
        {
        }

        protected override IEnumerable<IEnumerable<System.Enum>> GetKeyCodes()
        {
            var standardKeys = System.Enum.GetValues<STANDARD_KEY>();
            yield return standardKeys.Where(k => STANDARD_KEY.A <= k && k <= STANDARD_KEY.P).Cast<System.Enum>();
            yield return standardKeys.Where(k => STANDARD_KEY.Q <= k && k <= STANDARD_KEY.Z).Concat(INCLUDE_UNIQUE_KEYS).Concat(new[]{ STANDARD_KEY.ALPHANUMERIC_1, STANDARD_KEY.ALPHANUMERIC_2, STANDARD_KEY.ALPHANUMERIC_3, }).Cast<System.Enum>();
            // The third row starts at ALPHANUMERIC_4 because digits 1 to 3 already end the second
            // row.
            yield return standardKeys.Where(k => STANDARD_KEY.ALPHANUMERIC_4 <= k && k <= STANDARD_KEY.ALPHANUMERIC_0).Cast<System.Enum>();
        }

        protected override double GetKeyWidth(System.Enum keyCode)
        {
            return 28;
        }
    }
}
