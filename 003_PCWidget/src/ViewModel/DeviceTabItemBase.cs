/*
 * Holds the bindable display state of one device tab: its menu type, icon, second name line, model
 * number, image, visibility flags and the list of menu tabs shown in its device window. Every
 * setter goes through SetProperty from MenuItemBase, so the bound view is told about each change.
 * The constructor copies its starting values from a DeviceChangedEventArgsBase into the backing
 * fields. Tabs are ordered by DeviceTabMenuType through the two CompareTo methods. Derived classes
 * supply the status screen and may override the status refresh and badge methods.
 */
using PCWidget.Communication;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PCWidget.ViewModel
{
    /// <summary>
    /// 機器の詳細情報ViewModelの基底クラス
    /// </summary>
    public abstract class DeviceTabItemBase : MenuItemBase, IComparable<DeviceTabItemBase>, IComparable
    {
        /// <summary>
        /// 機器のステータスの画面
        /// </summary>
        public abstract UserControl DeviceStatusContents { get; }

        /// <summary>
        /// 機器タブメニュータイプ
        /// </summary>
        private DeviceTabMenuType deviceTabmenuType;
        public DeviceTabMenuType DeviceTabMenuType
        {
            get => deviceTabmenuType;
            set => SetProperty(ref deviceTabmenuType, value, nameof(DeviceTabMenuType));
        }

        /// <summary>
        /// 機器アイコン名
        /// </summary>
        private string iconName;
        public string IconName
        {
            get => iconName;
            set
            {
                // The bitmap is rebuilt only when SetProperty reports a real change, so assigning
                // the same name again keeps the current Icon; for example IconName "abc" loads the
                // relative resource "/Resources/abc.png".
                if (SetProperty(ref iconName, value))
                {   // プロパティ変更時、アイコンリソースを再設定
                    Icon = new BitmapImage(new Uri($"/Resources/{iconName}.png", UriKind.Relative));
                }
            }
        }
        private ImageSource icon;
        public ImageSource Icon
        {
            get => icon;
            // The setter is private, so Icon can only change through IconName or the constructor.
            private set => SetProperty(ref icon, value);
        }

        /// <summary>
        /// 機器名第二テキスト(ModelNameではカバーしきれないもの)
        /// </summary>
        private string text2nd;
        public string Text2nd
        {
            get => text2nd;
            set => SetProperty(ref text2nd, value);
        }

        /// <summary>
        /// フォーム表示用機器名
        /// </summary>
        private string nameForQuestionaire = null;
        public string NameForQuestionaire
        {
            get => nameForQuestionaire;
            set => SetProperty(ref nameForQuestionaire, value);
        }

        /// <summary>
        /// 指示書でのモデル名に表示するテキスト
        /// </summary>
        public string NameForAppSync => Text;

        /// <summary>
        /// ECIA出力用名称
        /// </summary>
        public string NameForECIA => this.Text + " " + this.Text2nd;

        /// <summary>
        /// 機器ウィンドウで表示するMenuTabメニューのリスト
        /// </summary>
        private ObservableCollection<MenuTab> menuTabItems = new ObservableCollection<MenuTab>();
        /// <summary>
        /// The whole collection can be replaced; SetItemVisibility always searches whichever
        /// collection is current when it is called.
        /// </summary>
        public ObservableCollection<MenuTab> MenuTabItems
        {
            get => menuTabItems;
            set => SetProperty(ref menuTabItems, value);
        }

        /// <summary>
        /// モデル番号表示テキスト
        /// </summary>
        private string modelNumberText;
        public string ModelNumberText
        {
            get => modelNumberText;
            set => SetProperty(ref modelNumberText, value);
        }

        /// <summary>
        /// モデル番号を表示するかどうか
        /// </summary>
        private bool isModelNumberVisible;
        public bool IsModelNumberVisible
        {
            get => isModelNumberVisible;
            set => SetProperty(ref isModelNumberVisible, value);
        }

        /// <summary>
        /// デバイス状態を表示するかどうか
        /// </summary>
        private bool isDeviceStatusVisible = true;
        public bool IsDeviceStatusVisible
        {
            get => isDeviceStatusVisible;
            set => SetProperty(ref isDeviceStatusVisible, value);
        }

        /// <summary>
        /// メニュータブを表示するかどうか
        /// </summary>
        private bool isMenuTabVisible = true;
        public bool IsMenuTabVisible
        {
            get => isMenuTabVisible;
            set => SetProperty(ref isMenuTabVisible, value);
        }

        /// <summary>
        /// モデル画像
        /// </summary>
        private BitmapImage modelImage;
        public BitmapImage ModelImage
        {
            get => modelImage;
            set => SetProperty(ref modelImage, value);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected DeviceTabItemBase(DeviceChangedEventArgsBase args) :
            base(args.ModelName, false)
        {
            // The backing fields are written directly rather than through the setters, so building
            // the object raises no change notifications.
            deviceTabmenuType = args.MenuType;
            iconName = args.IconName;
            text2nd = args.ModelName2nd;
            // When the args carry no icon name, icon stays null and no resource is loaded.
            if (iconName != null)
            {
                icon = new BitmapImage(new Uri($"/Resources/{iconName}.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// 機器ステータスの更新
        /// </summary>
        public virtual void RefleshStatusContents(params object[] args)
        {
        }

        /// <summary>
        /// 機器タブのアイコンバッジを通知アイコンを表示します
        /// </summary>
        /// <param name="isNotify">true:有効、false:無効</param>
        public virtual void SetNotifyIconBadge(bool isNotify)
        {
            // IsNotifyIconVisible is inherited from MenuItemBase; derived classes can override
            // this method to change how the badge is shown.
            IsNotifyIconVisible = isNotify;
        }

        /// <summary>
        /// MenuTabを表示状態にする
        /// </summary>
        /// <param name="menuTabType">MenuTab種別</param>
        public void SetItemVisibility(MENU_TAB_TYPES menuTabType, bool isVisible, bool isSystemSettings = false)
        {
            // Only the first tab with a matching type is updated; if none matches, the call
            // silently does nothing.
            var item = this.MenuTabItems.FirstOrDefault(x => x.MenuTabType == menuTabType);
            if (item != null)
            {
                item.IsVisible = isVisible;
                // isSystemSettings defaults to false, so a call that omits it also clears any
                // earlier true value on that tab.
                item.IsSystemSettings = isSystemSettings;
            }
        }

        /// <summary>
        /// 受け取ったオブジェクトと自身を比較する
        /// </summary>
        public virtual int CompareTo(DeviceTabItemBase other)
        {
            var current = this.DeviceTabMenuType;
            // Ordering uses DeviceTabMenuType alone, so two tabs of the same type compare as 0
            // whatever their names; when other is null, the null-conditional hands a null value to
            // the type's CompareTo.
            return current.CompareTo(other?.DeviceTabMenuType);
        }

        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // An object that is not a DeviceTabItemBase becomes null through "as" and is handled
            // like a null tab.
            return this.CompareTo(obj as DeviceTabItemBase);
        }

    }
}
