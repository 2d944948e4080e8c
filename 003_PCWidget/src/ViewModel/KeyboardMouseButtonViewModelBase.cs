/*
 * Generic base for tile view models of physical keyboard keys and mouse buttons, indexed by an
 * enum location. It wraps a status object and exposes its changed and unsaved state, along with
 * selection, dim and preview flags, to the view. SetParam refreshes one tile from another and then
 * calls RaiseAllPropertyChanged so bindings pick up the new state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Utility;
using Image = System.Windows.Controls.Image;

namespace PCWidget.ViewModel
{
    // o----------------------------------------------------------------------------------------------o
    //
    //	物理キー用
    //
    // o----------------------------------------------------------------------------------------------o
    public abstract class KeyboardMouseButtonViewModelBase<T> : KeyboardMouseSilkObject where T : Enum
    {
        public T Location { get; private set; }

        public IKeyboardMouseButtonStatus Status { get; private set; }

        /// <summary>
        /// Computed from Status on every read and false when Status is null, so bindings only see
        /// new values after RaiseAllPropertyChanged.
        /// </summary>
        public bool IsUnSaved => Status?.GetIsUnsaved() ?? false;

        public bool IsChanged => Status?.GetIsChanged() ?? false;

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // OnIsSelectedChanged runs only when SetProperty reports a real change, so
                // assigning the same value twice does not call it again.
                if (SetProperty(ref isSelected, value))
                {
                    OnIsSelectedChanged();
                }
            }
        }

        public virtual bool IsPreviewSelected { get; set; } = false;

        private bool isDimVisible;
        public bool IsDimVisible
        {
            get => isDimVisible;
            set
            {
                SetProperty(ref isDimVisible, value);
            }
        }

        /// <summary>
        /// RaiseAllPropertyChanged is virtual and called here, so derived overrides run before
        /// their own constructor bodies and see only Location, Status and what the silk base has
        /// set.
        /// </summary>
        public KeyboardMouseButtonViewModelBase(T location, IKeyboardMouseButtonStatus status, SILK_TYPES silkType, MouseButtonImageContents images = null, Communication.MULTI_LANGUAGE lang = Communication.MULTI_LANGUAGE.US) : base(location, silkType, true, images, lang)
        {
            Location = location;
            Status = status;
            RaiseAllPropertyChanged();
        }

        /// <summary>
        /// Copies location and dim state, and merges the source status into the existing Status, or
        /// adopts the source's Status object when there is none. It then rebuilds the silk for the
        /// new location and raises notifications. IsSelected and IsPreviewSelected are not copied.
        /// </summary>
        public virtual void SetParam(KeyboardMouseButtonViewModelBase<T> source)
        {
            Location = source.Location;
            IsDimVisible = source.IsDimVisible;
            if(Status != null)
            {
                Status.SetParam(source.Status);
            }
            else
            {
                Status = source.Status;
            }
            KeyboardMouseSilkObjects.SetSilkObject(Location, this, MultiLanguage);
            RaiseAllPropertyChanged();
        }

        public virtual void RaiseAllPropertyChanged()
        {
            RaisePropertyChanged(nameof(IsUnSaved));
            RaisePropertyChanged(nameof(IsChanged));
        }

        public virtual void OnIsSelectedChanged(){}
    }
}
