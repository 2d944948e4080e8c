/*
 * Shows the end-user license agreement as RTF inside a text control and opens its hyperlinks in
 * the default browser. The constructor takes the two-letter region code, lowercases it, and looks
 * it up in a static table to pick an embedded RTF resource. Unknown regions fall back to an
 * international file. The constructor then loads that resource into the control's selection.
 * Hyperlink clicks start the link target through the shell. Any failure to launch is logged and
 * swallowed, so the click handler does not throw.
 */
using PCWidget.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Documents;
using System.Diagnostics;
using Microsoft.Win32;

namespace PCWidget.View
{
    /// <summary>
    /// TermsOfUse.xaml の相互作用ロジック
    /// </summary>
    public partial class TermsOfUse : UserControl
    {
        /// <summary>
        /// Maps lowercase two-letter region codes to embedded EULA file names. Several codes share
        /// one file; for example, "au" and "nz" map to the same entry, and so do "de" and "at".
        /// Keys must be lowercase because the lookup lowercases the region first.
        /// </summary>
        private static readonly Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            { "jp", "Sony_EULA_JP2_v 2021.rtf" },
            { "us", "Sony_EULA_US_v 2021.rtf" },
            { "ca", "Sony_EULA_Canada_v 2021.rtf" },
            { "au", "Sony_EULA_Australia&New Zealand_v 2021.rtf" },
            { "nz", "Sony_EULA_Australia&New Zealand_v 2021.rtf" },
            { "gb", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "ie", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "mt", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "lv", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "cy", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "cz", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "dk", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "ee", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "gr", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "hu", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "lt", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "ro", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "si", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "sk", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "is", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "li", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "no", "Sony_EULA_EUROPEAN ENG_v 2021.rtf" },
            { "es", "Sony_EULA_Spain_v 2021.rtf" },
            { "pa", "Sony_EULA_Spain_v 2021.rtf" },
            { "ve", "Sony_EULA_Spain_v 2021.rtf" },
            { "ec", "Sony_EULA_Spain_v 2021.rtf" },
            { "mx", "Sony_EULA_Mexico_v 2021.rtf" },
            { "pr", "Sony_EULA_Puerto Rico_v 2021.rtf" },
            { "ar", "Sony_EULA_Argentina_v 2021.rtf" },
            { "co", "Sony_EULA_Columbia_v 2021.rtf" },
            { "cr", "Sony_EULA_Costa Rica_v 2021.rtf" },
            { "pe", "Sony_EULA_Peru_v 2021.rtf" },
            { "de", "Sony_EULA_Germany_v 2021.rtf" },
            { "at", "Sony_EULA_Germany_v 2021.rtf" },
            { "lu", "Sony_EULA_Luxembourg_v 2021.rtf" },
            { "ch", "Sony_EULA_Switzerland_v 2021.rtf" },
            { "fr", "Sony_EULA_France_v 2021.rtf" },
            { "it", "Sony_EULA_Italy_v 2021.rtf" },
            { "nl", "Sony_EULA_Netherlands_v 2021.rtf" },
            { "be", "Sony_EULA_Belgium_v 2021.rtf" },
            { "se", "Sony_EULA_Sweden_v 2021.rtf" },
            { "fi", "Sony_EULA_Finland_v 2021.rtf" },
            { "pl", "Sony_EULA_Poland_v 2021.rtf" },
            { "pt", "Sony_EULA_Portugal_v 2021.rtf" },
            { "br", "Sony_EULA_Brazil_v 2021.rtf" },
            { "tr", "Sony_EULA_Turkey_v 2021.rtf" },
            { "ru", "Sony_EULA_Russian_v 2021.rtf" },
            { "cn", "Sony_EULA_China_v 2021.rtf" },
            { "hk", "Sony_EULA_Hong Kong_v 2021.rtf" },
            { "tw", "Sony_EULA_Taiwan_v 2021.rtf" },
            { "kr", "Sony_EULA_Korea_v 2021.rtf" }
        };
        /// <summary>
        /// Used when the region code has no entry in the table; for example, "in" is not a key, so
        /// it gets this file.
        /// </summary>
        private static readonly string defaultFileName = "Sony_EULA_INTERNATIONAL ENG_v 2021.rtf";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TermsOfUse()
        {
            InitializeComponent();

            // EULA読み込み
            {
                // The inner braces scope the using declaration below, so the resource stream is
                // disposed as soon as the EULA has been loaded.
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The invariant culture keeps lowercasing independent of the current culture. For
                // example, "US" becomes "us" and selects the US entry, while any unmapped code
                // yields defaultFileName.
                var fileName = dictionary.GetValueOrDefault(Logger.TwoLetterISORegionName.ToLower(CultureInfo.InvariantCulture), defaultFileName);

                // The manifest resource name is this fixed prefix plus the file name, so each
                // table value must match an embedded resource name exactly, including its spaces
                // and '&'.
                var resource = "PCWidget.Resources.EULA." + fileName;
                using System.IO.Stream stream = assembly.GetManifestResourceStream(resource);
                // Loading RTF into the selection replaces the selected range with the document's
                // formatted content.
                TextField.Selection.Load(stream, System.Windows.DataFormats.Rtf);
            }
        }

        /// <summary>
        /// ハイパーリンクを押下した際にブラウザを起動
        /// </summary>
        /// <param name="sender">Hyperlink</param>
        /// <param name="e">MouseLeftButtonDown</param>
        private void Hyperlink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler expects its sender to be a Hyperlink whose NavigateUri is set; the URI
            // text becomes the launch target.
            var hyperlink = (Hyperlink)sender;
            string target = hyperlink.NavigateUri.ToString();
            // UseShellExecute makes the shell open the URI with its default handler. .NET Core's
            // Process.Start does not go through the shell unless asked.
            try
            {
                // ブラウザ起動
                Process.Start(
                    new ProcessStartInfo(target)
                    {
                        UseShellExecute = true,
                    });
            }
            catch (Exception exception)
            {
                // Launch failures, such as no handler being registered for the URI, are logged
                // rather than rethrown, so the click simply has no visible effect.
                Logger.Current.Exception(exception);
            }
        }
    }
}
