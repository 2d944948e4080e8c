/*
 * Holds one monitor's per-application SDR and HDR preset choices together with the option lists
 * shown for them. Both lists come from the model's presets and start with a "-" item that maps to
 * UNSELECTED. Changing either value calls the onSelected callback supplied by the owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PCWidget.Communication;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
	public sealed class AppSyncMonitorSetting : ObservableObject
	{	
		public ObservableCollection<EnumItem> SdrPresetModeEnumItems
        {
			get;
        }

		public ObservableCollection<EnumItem> HdrPresetModeEnumItems
        {
            get;
        }

		public CAPABILITY_STRING_MODEL Model
		{
			get;
		}

		public string MonitorName
		{
			get;
		}

		private PRESET_MODES? sdrPresetModeValue = PRESET_MODES.UNSELECTED;
		public PRESET_MODES? SdrPresetModeValue
		{
			get => this.sdrPresetModeValue;
			set
			{
				// SetProperty reports whether the value changed, so onSelected runs only on a real
				// change and not when the same value is set again.
				if (this.SetProperty(ref this.sdrPresetModeValue, value))
				{
					this.onSelected?.Invoke(this);
				}
			}
		}

		private PRESET_MODES? hdrPresetModeValue = PRESET_MODES.UNSELECTED;
		public PRESET_MODES? HdrPresetModeValue
		{
			get => this.hdrPresetModeValue;
			set
			{
				if (this.SetProperty(ref this.hdrPresetModeValue, value))
				{
					this.onSelected?.Invoke(this);
				}
			}
		}

		public bool IsVisibleHdrFixedValueText
		{
			get => MonitorDeviceConfig.IsHdrPresetFixedValue(this.Model);
		}

		public string? HdrFixedValueText
		{
			// Takes the first item other than "-". It is null when the model offers no HDR
			// presets.
			get => HdrPresetModeEnumItems.FirstOrDefault(h => h.Text != AppSyncData.DEFAULT_PROFILE_NAME)?.Text;
		}

		private readonly Action<AppSyncMonitorSetting>? onSelected;

		internal AppSyncMonitorSetting(CAPABILITY_STRING_MODEL model, string monitorName, 
			PRESET_MODES? sdr, PRESET_MODES? hdr, Action<AppSyncMonitorSetting>? onSelected)
        {
            Model = model;
			this.MonitorName = monitorName;
            this.SdrPresetModeEnumItems = new ObservableCollection<EnumItem>(this.GetPresetEnumItems(model, false));
            this.HdrPresetModeEnumItems = new ObservableCollection<EnumItem>(this.GetPresetEnumItems(model, true));
            // The callback is stored before the values are assigned, so the constructor itself
            // calls it when sdr or hdr differs from UNSELECTED. A null argument becomes
            // UNSELECTED, which is no change, so no callback runs.
            this.onSelected = onSelected;
            this.SdrPresetModeValue = sdr.GetValueOrDefault(PRESET_MODES.UNSELECTED);
            this.HdrPresetModeValue = hdr.GetValueOrDefault(PRESET_MODES.UNSELECTED);
        }

		/// <summary>
		/// Yields lazily. The "-" item always comes first, so index 0 of each list is the
		/// unselected choice.
		/// </summary>
		private IEnumerable<EnumItem> GetPresetEnumItems(CAPABILITY_STRING_MODEL model, bool hdr)
		{
			yield return new EnumItem
			{
				Text = AppSyncData.DEFAULT_PROFILE_NAME,
				Value = PRESET_MODES.UNSELECTED
			};
			foreach (var preset in PictureModeSettingsViewModel.GetPresetItem(model, hdr))
			{
				yield return new EnumItem()
				{
					Text = preset.PresetName,
					Value = preset.Tag
				};
			}
		}

		public override string ToString()
		{
			return this.MonitorName;
		}
	}

}
