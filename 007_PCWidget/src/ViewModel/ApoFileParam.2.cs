/*
 * Adds WriteLine overloads to a nested StreamWriter that write one formatted value per line, spell
 * booleans as On or Off, and lay out fixed-size decimal and bool arrays as labelled,
 * comma-separated entries on a single line.
 */
using System.IO;

namespace PCWidget.ViewModel
{
    public enum YamlType
    {
        Game,
        Chat,
        Mic
    }

    public class ApoFileParam
    {
        class ApoFileWriter : StreamWriter
        {
            public ApoFileWriter(string path) : base(path)
            {
            }

            public void WriteLine(string format, string param)
            {
                Write(format, param);
                WriteLine();
            }

            public void WriteLine(string format, decimal param)
            {
                Write(format, param);
                WriteLine();
            }

            public void WriteLine(string format, bool param)
            {
                // Goes through the string overload, so true writes the format with On in place of
                // its placeholder.
                WriteLine(format, param ? "On" : "Off");
            }

            /// <summary>
            /// Needs at least seven entries: index 0 is the preamp, then each pair is a frequency
            /// and its value, so param[1] = 100 prints #100.00Hz. The format argument is not used.
            /// </summary>
            public void WriteLine(string format, decimal[] param)
            {
                Write("#Preamp : {0}, ", param[0]);
                Write("#{0:0.00}Hz : {1}, ", param[1], param[2]);
                Write("#{0:0.00}Hz : {1}, ", param[3], param[4]);
                Write("#{0:0.00}Hz : {1}", param[5], param[6]);
                WriteLine();
            }

            /// <summary>
            /// Needs at least six entries, each printed as a numbered button with On or Off.
            /// </summary>
            public void WriteLine(string format, bool[] param)
            {
                Write("#btn1 : {0}, ", param[0] ? "On" : "Off");
                Write("#btn2 : {0}, ", param[1] ? "On" : "Off");
                Write("#btn3 : {0}, ", param[2] ? "On" : "Off");
                Write("#btn4 : {0}, ", param[3] ? "On" : "Off");
                Write("#btn5 : {0}, ", param[4] ? "On" : "Off");
                Write("#btn6 : {0}", param[5] ? "On" : "Off");
                WriteLine();
            }
        }
    }
}
