namespace PCWidget.ViewModel
{
    /// <summary>
    /// DeviceTabView用表示メニュー
    /// </summary>
    public class DeviceTabItem : MenuItemBase
    {
        /// <summary>
        /// 上マージンを設定する設定アイコン名
        /// </summary>
        const string settingIcon = "MENU_APP_SETTINGS";

        /// <summary>
        /// モニター型番プロパティ
        /// </summary>
        private string modelNumberText;
        /// <summary>
        /// モニター型番
        /// </summary>
        public string ModelNumberText
        {
            get { return modelNumberText; }
            set { SetProperty(ref modelNumberText, value); }
        }

        //モニター型番表示フラグ
        private bool isModelNumberVisible = false;
        /// <summary>
        /// モニター型番表示フラグプロパティ
        /// </summary>
        public bool IsModelNumberVisible
        {
            get { return isModelNumberVisible; }
            // Starts false, so the model number stays hidden until this is set, even if
            // ModelNumberText already holds a value.
            set { SetProperty(ref isModelNumberVisible, value); }
        }


        /// <summary>
        /// テキストの上マージンプロパティ用フィールド
        /// </summary>
        private double textMarginTop;

        /// <summary>
        /// テキストの上マージンプロパティ　
        /// アイコンがあり、アイコンは中央表示の時のみ適用
        /// </summary>
        public double TextMarginTop
        {
            get { return textMarginTop; }
            // Defaults to 0 until assigned.
            set { SetProperty(ref textMarginTop, value); }
        }

        /// <summary>
        /// アイコンの上マージンプロパティ用フィールド
        /// </summary>
        private double iconMarginTop;

        /// <summary>
        /// アイコンの上マージンプロパティ　2022/06/02
        /// アイコンの上マージンプロパティ　機種によってアイコンが小さいので
        /// テキストの上マージンとは"逆"に上マージンを設定する
        /// 該当機種はInzoneNoiseCanceling1000XM4、INZONE_H9
        /// </summary>
        public double IconMarginTop
        {
            get { return iconMarginTop; }
            // Stays 0 for every icon except the settings icon unless it is assigned later.
            set { SetProperty(ref iconMarginTop, value); }
        }

        /// <summary>
        /// テキストの下行用プロパティ対応　LIVE CABINET用
        /// 有効時は上テキストを上寄せ、下テキストを下寄せにする
        /// 一旦文字列にする
        /// 後々はメッセージで変わる可能性あり　2022/07/11
        /// </summary>
        private string text2nd;

        /// <summary>
        /// テキストの上下寄せ用プロパティ　LIVE CABINET用　2022/07/13
        /// </summary>
        public string Text2nd
        {
            get { return text2nd; }
            // The default constructor leaves this null.
            set { SetProperty(ref text2nd,value);}
        }

        /// <summary>
        /// DeviceTabItemView側のモニターコレクション用の実際に表示しているモニターのインデックス
        /// 初期化は-1
        /// 括り先で設定
        /// 未使用の時は-1
        /// 設定と再設定可能に根の後はProductListIndexと同様なVisibilityコンバーターを動かす　2022/08/01
        /// </summary>
        public int monitorCollectionIndex = -1;

        /// <summary>
        /// 本クラスのコンストラクタ
        /// </summary>
        /// <param name="text">メニュー名または型番</param>
        /// <param name="text2nd">下行テキスト</param>
        /// <param name="iconName">アイコン名</param>
        /// <param name="isBottomItem">最下部配置フラグ</param>
        public DeviceTabItem(string text, string text2nd, string iconName = null, bool isBottomItem = false) : base(text, iconName, isBottomItem)
        {
            // Only the settings icon gets a top margin of 12. A null or any other icon name leaves
            // it at 0. The field is written directly rather than through SetProperty because
            // nothing can be bound to the item while it is being constructed.
            if (iconName == settingIcon)
                iconMarginTop = 12;//設定アイコンはサイズが小さい為、マージンを入れる

            //上寄せテキストを設定　2022/07/13
            this.text2nd = text2nd;

        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DeviceTabItem() : this(string.Empty, null, null, false) { }
    }
}
