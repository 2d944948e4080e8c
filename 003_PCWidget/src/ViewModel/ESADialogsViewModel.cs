/*
 * Drives a chain of measurement dialogs. Each dialog has a Loaded command that reads the inherited
 * ExParam into bindable text and state, and a button command that sets Result and CallbackParam
 * and raises CloseWindow. The preparation dialog builds a list of ESAEarPieceSeries and ESASize
 * objects from a capability object. Its button writes the chosen series and sizes back into
 * ExParam as a tuple. The start dialog unpacks a seven-item tuple, subscribes to
 * ESACommunication's static events and picks ESA or impress texts. The completed dialog maps the
 * measured sides and best sizes and logs them. ExParam is therefore the input to each Loaded
 * command and, for the preparation dialog, also the output of its button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using PCWidget.Utility;
using PCWidget.Communication;
using System.Collections.ObjectModel;
using PCWidget.Model;
using Microsoft.Win32;
using PCWidget.Properties;
using System.Threading.Tasks;
using static PCWidget.Communication.ESACommunication;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// Holds the state for every ESA and impress dialog in one class. Most of what each dialog
    /// shows is set only when that dialog's Loaded command runs.
    /// </summary>
    public class ESADialogsViewModel : EsaAndImpressDialogsViewModelBase
    {
        #region define

        /// <summary>
        /// The chosen method decides what ESAPreparationCommand writes to ExParam. Absolute sends a
        /// single NOT_DETERMINED size, while Relative sends every size the user has checked.
        /// </summary>
        public enum ESA_MEASURING_METHOD
        {
            Absolute = 0,

            Relative = 1
        }

        #endregion define

        #region Bindable

        /// <summary>
        /// Left at its default value, Absolute (0), which matches the list box starting disabled.
        /// </summary>
        ESA_MEASURING_METHOD method;

        public ESA_MEASURING_METHOD Method
        {
            get { return method; }
            // Keeps the size list box enabled only while Relative is selected, and updates it only
            // when SetProperty reports an actual change.
            set { if (SetProperty(ref method, value)) IsEnableRelativeListBox = value == ESA_MEASURING_METHOD.Relative; }
        }

        bool isEnableRelativeListBox = false;

        public bool IsEnableRelativeListBox
        {
            get { return isEnableRelativeListBox; }
            set { SetProperty(ref isEnableRelativeListBox, value); }
        }

        /// <summary>
        /// Every command below is created lazily on first access and cached in its field, so the
        /// view binds to the same instance each time.
        /// </summary>
        private RelayCommand esaDetectionPreparationLoaded;

        public RelayCommand ESADetectionPreparationLoaded
        {
            get
            {
                return esaDetectionPreparationLoaded ??
                    (esaDetectionPreparationLoaded = new RelayCommand((a) =>
                        {
                            // ExParam must hold the capability object. Anything else leaves the
                            // collection as it was, possibly null.
                            HeadsetParam.WearingStatusDetectorCapability c = ExParam as HeadsetParam.WearingStatusDetectorCapability;
                            if (c != null)
                            {
                                // The collection is sized from an array of nulls so that the loop
                                // below can fill it by index. The result is one entry per
                                // earpiece, in capability order.
                                ESAEarPieceSeriesCollection = new ObservableCollection<ESAEarPieceSeries>(new ESAEarPieceSeries[c.earpieces.Count]);
                                for (int i = 0; i < ESAEarPieceSeriesCollection.Count; ++i)
                                {
                                    ESAEarPieceSeriesCollection[i] = new ESAEarPieceSeries(c.earpieces[i]);
                                }
                            }
                        }));
            }
        }

        /// <summary>
        /// Every ESAEarPieceSeries starts with IsChecked true, so the first entry is the one picked
        /// unless the view unchecks it.
        /// </summary>
        ObservableCollection<ESAEarPieceSeries> esaEarPieceSeriesCollection;

        public ObservableCollection<ESAEarPieceSeries> ESAEarPieceSeriesCollection
        {
            get { return esaEarPieceSeriesCollection; }
            set { SetProperty(ref esaEarPieceSeriesCollection, value); }
        }

        private RelayCommand esaPreparationCommand;

        public RelayCommand ESAPreparationCommand
        {
            get
            {
                return esaPreparationCommand ??
                    (esaPreparationCommand = new RelayCommand((o) =>
                        {
                            // Only DialogCallbackParam arguments are handled. Any other argument
                            // leaves the dialog open and changes nothing.
                            if (o is DialogCallbackParam)
                            {
                                DialogCallbackParam param = (DialogCallbackParam)o;
                                // Only Next counts as success, but every other button still closes
                                // the window.
                                Result = param == DialogCallbackParam.Next;

                                CallbackParam = param;

                                // Picks the first checked series. When there is none, or the
                                // collection was never built, ExParam keeps whatever it held on
                                // entry.
                                var c = ESAEarPieceSeriesCollection?.FirstOrDefault(earpiece => earpiece.IsChecked);

                                if (c != null)
                                switch (Method)
                                {
                                    case ESA_MEASURING_METHOD.Absolute:
                                        // Absolute mode sends the series with a one-element size
                                        // array, for example (HYBRID, [NOT_DETERMINED]). The start
                                        // dialog later reads NOT_DETERMINED as absolute.
                                        ExParam = Tuple.Create<EARPIECE_SERIES, SIZE[]>(c.EarpieceSeries, new SIZE[] { SIZE.NOT_DETERMINED });
                                        break;

                                    case ESA_MEASURING_METHOD.Relative:
                                        // Relative mode sends the checked sizes in list order. For
                                        // example, with SS, M and L checked and S unchecked it
                                        // sends [SS, M, L]. The result is null if the series has
                                        // no size collection.
                                        ExParam = Tuple.Create<EARPIECE_SERIES, SIZE[]>(c.EarpieceSeries, c.SizeCollection?.Where(earpiece => earpiece.IsChecked)?.Select(size => size.Size)?.ToArray());
                                        break;
                                }

                                // The window closes whether or not ExParam was replaced.
                                CloseWindow = true;
                            }
                        }));
            }
        }

        string esaDetectionStartTitle = null;

        public string ESADetectionStartTitle
        {
            get { return esaDetectionStartTitle; }
            set { SetProperty(ref esaDetectionStartTitle, value); }
        }

        string esaDetectionStartEarpieceSize = null;

        public string ESADetectionStartEarpieceSize
        {
            get { return esaDetectionStartEarpieceSize; }
            set { SetProperty(ref esaDetectionStartEarpieceSize, value); }
        }

        string esaDetectionStartDescriptionStart = null;

        public string ESADetectionStartDescriptionStart
        {
            get { return esaDetectionStartDescriptionStart; }
            set { SetProperty(ref esaDetectionStartDescriptionStart, value); }
        }

        string esaDetectionStartNote = null;

        public string ESADetectionStartNote
        {
            get { return esaDetectionStartNote; }
            set { SetProperty(ref esaDetectionStartNote, value); }
        }

        private RelayCommand esaDetectionStartLoaded;

        public RelayCommand ESADetectionStartLoaded
        {
            get
            {
                return esaDetectionStartLoaded ??
                    (esaDetectionStartLoaded = new RelayCommand((o) =>
                    {
                        // Expected tuple layout: Item1 ESA rather than impress, Item2 progress
                        // maximum, Item3 earpiece series, Item4 size, Item5 measuring number,
                        // Item6 and Item7 async delegates. Any other ExParam type makes this
                        // command do nothing.
                        var param = ExParam as Tuple<bool, byte, EARPIECE_SERIES, SIZE, int, Func<Task<bool?>>, Func<Task<bool?>>>;
                        if (param != null)
                        {
                            string earpieceSeriesText = string.Empty;
                            string sizeText = string.Empty;

                            // These events are static on ESACommunication, so the handlers are
                            // attached at class level on each run of this command, before any text
                            // is set.
                            ESACommunication.Started += OnStartedDetection;
                            ESACommunication.ForcefulStarting += OnForcefulStarting;

                            // Only HYBRID produces a series label. Every other series leaves the
                            // label empty, matching ESAEarPieceSeries.EarpieceSeriesText.
                            switch (param.Item3)
                            {
                                case EARPIECE_SERIES.HYBRID:
                                    earpieceSeriesText = StringResources.STR_ESA_TYPE_H;
                                    break;

                                case EARPIECE_SERIES.OTHER:
                                    break;

                                case EARPIECE_SERIES.POLYURETHANE:
                                    break;

                                case EARPIECE_SERIES.NOT_DETERMINED:
                                    break;
                            }

                            // A concrete size means a relative measurement and NOT_DETERMINED
                            // means an absolute one. A value outside these cases leaves IsRelative
                            // unchanged.
                            switch (param.Item4)
                            {
                                case SIZE.SS:
                                    sizeText = StringResources.STR_ESA_SIZE_SS;
                                    IsRelative = true;
                                    break;

                                case SIZE.S:
                                    sizeText = StringResources.STR_ESA_SIZE_S;
                                    IsRelative = true;
                                    break;

                                case SIZE.M:
                                    sizeText = StringResources.STR_ESA_SIZE_M;
                                    IsRelative = true;
                                    break;

                                case SIZE.L:
                                    sizeText = StringResources.STR_ESA_SIZE_L;
                                    IsRelative = true;
                                    break;

                                case SIZE.LL:
                                    sizeText = StringResources.STR_ESA_SIZE_LL;
                                    IsRelative = true;
                                    break;

                                case SIZE.NOT_DETERMINED:
                                    IsRelative = false;
                                    break;
                            }

                            // Used as the number formatted into the relative ESA description and
                            // into the impress description.
                            CurrentMesuringNumber = param.Item5;

                            // For an absolute run on a non-hybrid series, both placeholders are
                            // empty strings. For HYBRID with M, they are the hybrid label and the
                            // M label.
                            ESADetectionStartEarpieceSize = string.Format(StringResources.STR_ESA_TYPE_AND_SIZE, earpieceSeriesText, sizeText);

                            // The flag chosen here selects the ESA or the impress set of texts and
                            // image. Both branches attach the same animation callback.
                            IsESA = param.Item1;

                            if (IsESA)
                            {
                                ESADetectionStartTitle = StringResources.STR_ESA;
                                // Only the relative ESA text carries the measuring number. The
                                // absolute text is used as it is.
                                ESADetectionStartDescription = IsRelative ? string.Format(StringResources.STR_ESA_MEASURING_DESCRIPTION_RELATIVE, CurrentMesuringNumber) : StringResources.STR_ESA_MEASURING_DESCRIPTION_ABSOLUTE;
                                ESADetectionStartDescriptionStart = StringResources.STR_ESA_MEASURING_DESCRIPTION_START;
                                ESADetectionStartNote = StringResources.STR_ESA_MEASURING_NOTE;
                                ESADetectionStartImageBinary = Resources.EAS_01;
                                StartAnimationPngCallback = new EventHandler(AnimationPngCallback);
                            }
                            else
                            {
                                ESADetectionStartTitle = StringResources.STR_IMPRESS_START;
                                // The impress description always includes the measuring number,
                                // whatever IsRelative was set to above.
                                ESADetectionStartDescription = string.Format(StringResources.STR_IMPRESS_DESCRIPTION, CurrentMesuringNumber);
                                ESADetectionStartDescriptionStart = StringResources.STR_IMPRESS_DESCRIPTION_START;
                                ESADetectionStartNote = StringResources.STR_IMPRESS_NOTE;
                                ESADetectionStartImageBinary = Resources.IMP_01;
                                StartAnimationPngCallback = new EventHandler(AnimationPngCallback);
                            }

                            // The byte in Item2 is widened to the progress bar's maximum.
                            DetectionProgressMaxValue = param.Item2;
                            // Both delegates are only stored here and are not awaited by this
                            // command.
                            StartingDetection = param.Item6;
                            CompletedRelativeMeasuring = param.Item7;
                        }
                    }));
            }
        }

        /// <summary>
        /// Derived with no field of its own, so setting either flag raises no change for it.
        /// ESADetectionCompletedLoaded raises it by hand after setting both.
        /// </summary>
        public bool IsAnySideNotSealed { get => IsLeftNotSealed || IsRightNotSealed; }

        bool isLeftNotSealed = false;

        public bool IsLeftNotSealed
        {
            get { return isLeftNotSealed; }
            set { SetProperty(ref isLeftNotSealed, value); }
        }

        bool isRightNotSealed = false;

        public bool IsRightNotSealed
        {
            get { return isRightNotSealed; }
            set { SetProperty(ref isRightNotSealed, value); }
        }

        SIZE bestEarpieceSizeLeft = SIZE.NOT_DETERMINED;

        public SIZE BestEarpieceSizeLeft
        {
            get { return bestEarpieceSizeLeft; }
            set { SetProperty(ref bestEarpieceSizeLeft, value); }
        }

        SIZE bestEarpieceSizeRight = SIZE.NOT_DETERMINED;

        public SIZE BestEarpieceSizeRight
        {
            get { return bestEarpieceSizeRight; }
            set { SetProperty(ref bestEarpieceSizeRight, value); }
        }

        private RelayCommand esaDetectionCompletedLoaded;

        public RelayCommand ESADetectionCompletedLoaded
        {
            get
            {
                return esaDetectionCompletedLoaded ??
                    (esaDetectionCompletedLoaded = new RelayCommand((a) =>
                        {
                            // Expects the extended result paired with a relative flag. Any other
                            // ExParam type leaves all result properties unchanged.
                            Tuple<HeadsetParam.WearingStatusDetectorExtendedParam, bool> param = (ExParam as Tuple<HeadsetParam.WearingStatusDetectorExtendedParam, bool>);

                            if (param != null)
                            {
                                HeadsetParam.WearingStatusDetectorExtendedParam data = param.Item1;
                                IsRelative = param.Item2;
                                // The raw device values are cast to SIZE without any range check,
                                // so an unknown value stays as a number outside the named members.
                                BestEarpieceSizeLeft = (SIZE)data.bestEarpieceSizeLeft;
                                BestEarpieceSizeRight = (SIZE)data.bestEarpieceSizeRight;
                                // Any non-zero fitting result marks that side as not sealed. Zero
                                // is the only value treated as sealed.
                                IsLeftNotSealed = data.fittingResultLeft != 0;
                                IsRightNotSealed = data.fittingResultRight != 0;
                                // Raised only after both side flags are set, so a listener reads a
                                // consistent pair.
                                RaisePropertyChanged(nameof(IsAnySideNotSealed));
                                // ECIA
                                Logger.Current.MdrStatus(MdrStatusItem.fittingComparison, IsRelative ? "relative comparison" : "absolute comparison");
                                Logger.Current.MdrStatus(MdrStatusItem.fittingResultLeft, data.fittingResultLeftTextForECIA);
                                Logger.Current.MdrStatus(MdrStatusItem.fittingResultRight, data.fittingResultRightTextForECIA);
                                Logger.Current.MdrStatus(MdrStatusItem.bestEarpieceSeriesLeft, data.bestEarpieceSeriesLeftTextForECIA);
                                Logger.Current.MdrStatus(MdrStatusItem.bestEarpieceSeriesRight, data.bestEarpieceSeriesRightTextForECIA);
                                Logger.Current.MdrStatus(MdrStatusItem.bestEarpieceSizeLeft, data.bestEarpieceSizeLeftTextForECIA);
                                Logger.Current.MdrStatus(MdrStatusItem.bestEarpieceSizeRight, data.bestEarpieceSizeRightTextForECIA);
                            }
                        }));
            }
        }

        private RelayCommand esaDetectionCompletedButtonCommand;

        public RelayCommand ESADetectionCompletedButtonCommand
        {
            get
            {
                return esaDetectionCompletedButtonCommand ??
                    (esaDetectionCompletedButtonCommand = new RelayCommand((o) =>
                        {
                            if (o is DialogCallbackParam)
                            {
                                DialogCallbackParam param = (DialogCallbackParam)o;
                                // Both OK and Close count as success here, unlike the other
                                // dialogs, which accept only one button.
                                Result = (param == DialogCallbackParam.OK || param == DialogCallbackParam.Close);

                                CallbackParam = param;

                                CloseWindow = true;
                            }
                        }));
            }
        }

        string esaDetectionFailedTitle = null;

        public string ESADetectionFailedTitle
        {
            get { return esaDetectionFailedTitle; }
            set { SetProperty(ref esaDetectionFailedTitle, value); }
        }

        /// <summary>
        /// The failure title stays null if ExParam is not a bool.
        /// </summary>
        private RelayCommand esaDetectionFailedLoaded;

        public RelayCommand ESADetectionFailedLoaded
        {
            get
            {
                return esaDetectionFailedLoaded ??
                    (esaDetectionFailedLoaded = new RelayCommand((a) =>
                        {
                            // The bool selects between the ESA and impress titles, the same choice
                            // made by IsESA in the start dialog.
                            if (ExParam is bool isESA)
                            {
                                ESADetectionFailedTitle = isESA ? StringResources.STR_ESA : StringResources.STR_IMPRESS;
                            }
                        }));
            }
        }

        public RelayCommand esaDetectionFailedCommand;

        public RelayCommand ESADetectionFailedCommand
        {
            get
            {
                return esaDetectionFailedCommand ??
                    (esaDetectionFailedCommand = new RelayCommand((o) =>
                        {
                            if (o is DialogCallbackParam)
                            {
                                DialogCallbackParam param = (DialogCallbackParam)o;
                                // Only OK sets Result. Any other DialogCallbackParam still closes
                                // the window with Result false.
                                Result = (param == DialogCallbackParam.OK);

                                CallbackParam = param;

                                CloseWindow = true;
                            }
                        }));
            }
        }

        string esaDetectionStartFailedText = null;

        public string ESADetectionStartFailedText
        {
            get { return esaDetectionStartFailedText; }
            set { SetProperty(ref esaDetectionStartFailedText, value); }
        }

        private RelayCommand esaDetectionStartFailedLoaded;

        public RelayCommand ESADetectionStartFailedLoaded
        {
            get
            {
                return esaDetectionStartFailedLoaded ??
                    (esaDetectionStartFailedLoaded = new RelayCommand((a) =>
                        {
                            // Matches ExParam against the three constant error codes. Any other
                            // code, or a non-enum value, leaves the text as it was, initially
                            // null.
                            switch (ExParam)
                            {
                                case OPERATION_ERROR_CODE.LEFT_CONNECTION_ERROR:
                                    ESADetectionStartFailedText = StringResources.STR_ESA_ERROR_WEARING_DISCONNECTED_LEFT;
                                    break;

                                case OPERATION_ERROR_CODE.RIGHT_CONNECTION_ERROR:
                                    ESADetectionStartFailedText = StringResources.STR_ESA_ERROR_WEARING_DISCONNECTED_RIGHT;
                                    break;

                                case OPERATION_ERROR_CODE.FUNCTION_UNAVAILABLE_ERROR:
                                    ESADetectionStartFailedText = StringResources.STR_ESA_ERROR_WEARING_NOT_AVAILABLE;
                                    break;
                            }
                        }));
            }
        }

        private RelayCommand esaDetectionStartFailedCommand;

        public RelayCommand ESADetectionStartFailedCommand
        {
            get
            {
                return esaDetectionStartFailedCommand ??
                    (esaDetectionStartFailedCommand = new RelayCommand((o) =>
                        {
                            if (o is DialogCallbackParam)
                            {
                                DialogCallbackParam param = (DialogCallbackParam)o;
                                // Result is true only for OK, and the chosen button is still
                                // passed on through CallbackParam.
                                Result = (param == DialogCallbackParam.OK);

                                CallbackParam = param;

                                CloseWindow = true;
                            }
                        }));
            }
        }

        /// <summary>
        /// Starts with the both-sides text, so an error code not matched below still shows a
        /// message.
        /// </summary>
        string esaStartDetectionFittingErrorText = StringResources.STR_ESA_ERROR_WEARING_FITTING_BOTH;

        public string ESAStartDetectionFittingErrorText
        {
            get { return esaStartDetectionFittingErrorText; }
            set { SetProperty(ref esaStartDetectionFittingErrorText, value); }
        }

        private RelayCommand esaDetectionStartFittingErrorLoaded;

        public RelayCommand ESADetectionStartFittingErrorLoaded
        {
            get
            {
                return esaDetectionStartFittingErrorLoaded ??
                    (esaDetectionStartFittingErrorLoaded = new RelayCommand((a) =>
                    {
                        // Left, right and both fitting errors each pick their own text. Any other
                        // ExParam keeps the current text.
                        switch (ExParam)
                        {
                            case OPERATION_ERROR_CODE.LEFT_FITTING_ERROR:
                                ESAStartDetectionFittingErrorText = StringResources.STR_ESA_ERROR_WEARING_FITTING_LEFT;
                                break;

                            case OPERATION_ERROR_CODE.RIGHT_FITTING_ERROR:
                                ESAStartDetectionFittingErrorText = StringResources.STR_ESA_ERROR_WEARING_FITTING_RIGHT;
                                break;

                            case OPERATION_ERROR_CODE.BOTH_FITTING_ERROR:
                                ESAStartDetectionFittingErrorText = StringResources.STR_ESA_ERROR_WEARING_FITTING_BOTH;
                                break;
                        }
                    }));
            }
        }

        private RelayCommand esaStartDetectionFittingErrorCommand;

        public RelayCommand ESAStartDetectionFittingErrorCommand
        {
            get
            {
                return esaStartDetectionFittingErrorCommand ??
                    (esaStartDetectionFittingErrorCommand = new RelayCommand((o) =>
                    {
                        if (o is DialogCallbackParam)
                        {
                            DialogCallbackParam param = (DialogCallbackParam)o;
                            // Same OK-only rule as the other error dialogs. Every
                            // DialogCallbackParam closes the window.
                            Result = (param == DialogCallbackParam.OK);

                            CallbackParam = param;

                            CloseWindow = true;
                        }
                    }));
            }
        }

        string impressDataConfirmationText = null;

        public string ImpressDataConfirmationText
        {
            get { return impressDataConfirmationText; }
            set { SetProperty(ref impressDataConfirmationText, value); }
        }

        private RelayCommand impressDataConfirmationLoaded;

        public RelayCommand ImpressDataConfirmationLoaded
        {
            get
            {
                return impressDataConfirmationLoaded ??
                    (impressDataConfirmationLoaded = new RelayCommand((_) =>
                        {
                            // True selects the completion-OK text and false the NG text. A
                            // non-bool ExParam leaves the text null.
                            if (ExParam is bool isAdopted)
                            {
                                ImpressDataConfirmationText = isAdopted ? StringResources.STR_IMPRESS_ESA_COMPLETE_OK : StringResources.STR_IMPRESS_ESA_COMPLETE_NG;
                            }
                        }));
            }
        }

        private RelayCommand impressDataConfirmationButtonCommand;

        public RelayCommand ImpressDataConfirmationButtonCommand
        {
            get
            {
                return impressDataConfirmationButtonCommand ??
                    (impressDataConfirmationButtonCommand = new RelayCommand((o) =>
                        {
                            if (o is DialogCallbackParam)
                            {
                                DialogCallbackParam param = (DialogCallbackParam)o;
                                // Only Yes counts as acceptance. Any other DialogCallbackParam
                                // still closes with Result false.
                                Result = (param == DialogCallbackParam.Yes);

                                CallbackParam = param;

                                CloseWindow = true;
                            }
                        }));
            }
        }

        #endregion Bindable
    }

    /// <summary>
    /// Wraps one earpiece entry from the capability data. It owns the size list and the rule that
    /// limits how many sizes may be unchecked.
    /// </summary>
    public class ESAEarPieceSeries : ObservableObject
    {
        /// <summary>
        /// The public constructor chains here, so every instance is built from capability data.
        /// </summary>
        private ESAEarPieceSeries() { }

        public ESAEarPieceSeries(HeadsetParam.WearingStatusDetectorCapability.Earpiece earpiece)
            : this()
        {
            // The raw earpiece series value is cast to EARPIECE_SERIES without any range check.
            EarpieceSeries = (EARPIECE_SERIES)earpiece.earpieceSeries;
            // Same fill-by-index pattern as the series list. Each size receives this series' gate,
            // so it asks the series before any change to its check state.
            SizeCollection = new ObservableCollection<ESASize>(new ESASize[earpiece.sizes.Count]);
            for (int i = 0; i < SizeCollection.Count; ++i)
            {
                SizeCollection[i] = new ESASize(earpiece.sizes[i], IsCheckedChangingEvent);
                if (i == 0)
                {
                    IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Gate for ESASize.IsChecked. Checking is always allowed. Unchecking is allowed only while
        /// more than two sizes are checked, counted before the change, so at least two always stay
        /// checked. Example: with four checked, one uncheck leaves three and another leaves two; a
        /// third attempt sees two and is refused. A series with two or fewer sizes cannot uncheck
        /// any.
        /// </summary>
        private bool IsCheckedChangingEvent(bool isChecking)
        {
            if (!isChecking)
            {
                return SizeCollection.Count(earpiece => earpiece.IsChecked) > 2;
            }
            return true;
        }

        /// <summary>
        /// Starts true, which makes the first series in the list the default pick in
        /// ESAPreparationCommand.
        /// </summary>
        bool isChecked = true;

        public bool IsChecked
        {
            get { return isChecked; }
            set { SetProperty(ref isChecked, value); }
        }

        public EARPIECE_SERIES earpieceSeries = EARPIECE_SERIES.NOT_DETERMINED;

        public EARPIECE_SERIES EarpieceSeries
        {
            get { return earpieceSeries; }
            // Also raises the label change, because EarpieceSeriesText is computed from this
            // value.
            set { if (SetProperty(ref earpieceSeries, value)) RaisePropertyChanged(nameof(EarpieceSeriesText)); }
        }

        /// <summary>
        /// Only HYBRID has a label. OTHER, POLYURETHANE, NOT_DETERMINED and unknown values all give
        /// an empty string.
        /// </summary>
        public string EarpieceSeriesText
        {
            get
            {
                switch (EarpieceSeries)
                {
                    case EARPIECE_SERIES.OTHER:
                        return string.Empty;
                    case EARPIECE_SERIES.POLYURETHANE:
                        return string.Empty;

                    case EARPIECE_SERIES.HYBRID:
                        return StringResources.STR_ESA_TYPE_H;

                    case EARPIECE_SERIES.NOT_DETERMINED:
                    default:
                        return string.Empty;
                }
            }
        }

        ObservableCollection<ESASize> sizeCollection;

        public ObservableCollection<ESASize> SizeCollection
        {
            get { return sizeCollection; }
            set { SetProperty(ref sizeCollection, value); }
        }
    }

    /// <summary>
    /// One selectable size. Its check state can change only with the owning series' consent.
    /// </summary>
    public class ESASize : ObservableObject
    {
        private ESASize() { }

        /// <summary>
        /// The raw size byte is cast to SIZE without any range check. The gate is held so that
        /// IsChecked can ask it before each change.
        /// </summary>
        public ESASize(byte size, Func<bool, bool> isCheckedChanging)
            : this()
        {
            Size = (SIZE)size;
            this.isCheckedChanging = isCheckedChanging;
        }

        SIZE size = SIZE.NOT_DETERMINED;

        public SIZE Size
        {
            get { return size; }
            // Raises Text as well, since the display label is computed from Size.
            set { if (SetProperty(ref size, value)) RaisePropertyChanged(nameof(Text)); }
        }

        public string Text
        {
            get
            {
                // Each named size maps to its own label. NOT_DETERMINED and unknown values give an
                // empty string.
                switch (Size)
                {
                    case SIZE.SS:
                        return StringResources.STR_ESA_SIZE_SS;

                    case SIZE.S:
                        return StringResources.STR_ESA_SIZE_S;

                    case SIZE.M:
                        return StringResources.STR_ESA_SIZE_M;

                    case SIZE.L:
                        return StringResources.STR_ESA_SIZE_L;

                    case SIZE.LL:
                        return StringResources.STR_ESA_SIZE_LL;

                    case SIZE.NOT_DETERMINED:
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Every size starts checked, so the user can only narrow the list, and with the series
        /// gate not below two.
        /// </summary>
        bool isChecked = true;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // A change goes through only when the value differs and the gate approves it. With
                // no gate the value can never change. A refused change sets nothing and raises no
                // notification.
                if (isChecked != value && isCheckedChanging != null && isCheckedChanging(value))
                {
                    SetProperty(ref isChecked, value);
                }
            }
        }

        /// <summary>
        /// Supplied by the owning ESAEarPieceSeries. It receives the requested new value and
        /// returns whether to allow it.
        /// </summary>
        private Func<bool, bool> isCheckedChanging;
    }
}
