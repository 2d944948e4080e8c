/*
 * Holds one entry of the preset selection list as a WPF content element: a display name, a
 * description, an EQ preset value, and four images for each combination of the hover and selected
 * states. Each CLR property wraps its registered dependency property, so XAML can bind to or style
 * any of them. Every property defaults to null except the EQ preset, which defaults to
 * EQ_PRESET.CUSTOM. ToString returns the preset name, so list controls that have no item template
 * show that name.
 */
using PCWidget.Model;
using System.Windows;
using System.Windows.Media;

namespace PCWidget.ViewModel
{
	/// <summary>
	/// プリセット選択画面のプリセットリスト用データ構造・描画クラス
	/// </summary>
	public class PresetItem : FrameworkContentElement
	{
		/// <summary>プリセット名のプロパティ定義</summary>
		public static readonly DependencyProperty PresetNameProperty
			= DependencyProperty.Register(nameof(PresetName), typeof(string), typeof(PresetItem), new PropertyMetadata(null));

		/// <summary>説明文のプロパティ定義</summary>
		public static readonly DependencyProperty DescriptionProperty
			= DependencyProperty.Register(nameof(Description), typeof(string), typeof(PresetItem), new PropertyMetadata(null));

		/// <summary>EQプリセットのプロパティ定義</summary>
		public static readonly DependencyProperty EQPresetProperty
			= DependencyProperty.Register(nameof(EQPreset), typeof(EQ_PRESET), typeof(PresetItem), new PropertyMetadata(EQ_PRESET.CUSTOM));

		/// <summary>非ホバー状態でのプリセット画像のプロパティ定義</summary>
		public static readonly DependencyProperty NormalIconProperty
			= DependencyProperty.Register(nameof(NormalIcon), typeof(ImageSource), typeof(PresetItem), new PropertyMetadata(null));

		/// <summary>ホバー状態でのプリセット画像のプロパティ定義</summary>
		public static readonly DependencyProperty HoverIconProperty
			= DependencyProperty.Register(nameof(HoverIcon), typeof(ImageSource), typeof(PresetItem), new PropertyMetadata(null));

		/// <summary>非ホバー状態でのプリセット選択時画像のプロパティ定義</summary>
		public static readonly DependencyProperty SelectedIconProperty
			= DependencyProperty.Register(nameof(SelectedIcon), typeof(ImageSource), typeof(PresetItem), new PropertyMetadata(null));

		/// <summary>ホバー状態でのプリセット選択時画像のプロパティ定義</summary>
		public static readonly DependencyProperty SelectedHoverIconProperty
			= DependencyProperty.Register(nameof(SelectedHoverIcon), typeof(ImageSource), typeof(PresetItem), new PropertyMetadata(null));


		/// <summary>プリセット名</summary>
		public string PresetName
		{
			// The registered default is null, so the null-conditional call returns null for an
			// item whose name was never set instead of throwing.
			get => GetValue(PresetNameProperty)?.ToString();
			set => SetValue(PresetNameProperty, value);
		}

		/// <summary>説明文</summary>
		public string Description
		{
			// Same pattern as PresetName: an unset description reads back as null.
			get => GetValue(DescriptionProperty)?.ToString();
			set => SetValue(DescriptionProperty, value);
		}

		/// <summary>EQプリセット</summary>
		public EQ_PRESET EQPreset
		{
			// The unboxing cast always has a value to work on, because the metadata default is
			// EQ_PRESET.CUSTOM, so an item with no assigned preset reports CUSTOM.
			get => (EQ_PRESET)GetValue(EQPresetProperty);
			set => SetValue(EQPresetProperty, value);
		}

		/// <summary>非ホバー状態でのプリセット画像</summary>
		public ImageSource NormalIcon
		{
			// Each of the four icon properties has a null default, so a template that uses them
			// must tolerate an icon that was never assigned.
			get => (ImageSource)GetValue(NormalIconProperty);
			set => SetValue(NormalIconProperty, value);
		}

		/// <summary>ホバー状態でのプリセット画像</summary>
		public ImageSource HoverIcon
		{
			get => (ImageSource)GetValue(HoverIconProperty);
			set => SetValue(HoverIconProperty, value);
		}

		/// <summary>非ホバー状態でのプリセット選択時画像</summary>
		public ImageSource SelectedIcon
		{
			get => (ImageSource)GetValue(SelectedIconProperty);
			set => SetValue(SelectedIconProperty, value);
		}

		/// <summary>ホバー状態でのプリセット選択時画像</summary>
		public ImageSource SelectedHoverIcon
		{
			get => (ImageSource)GetValue(SelectedHoverIconProperty);
			set => SetValue(SelectedHoverIconProperty, value);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PresetItem() : base() { }

		/// <summary>
		/// ToString処理はプリセット名を返す
		/// </summary>
		/// <returns>プリセット名</returns>
		public override string ToString() => PresetName;

	}
}
