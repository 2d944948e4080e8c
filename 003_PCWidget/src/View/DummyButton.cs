/*
 * Makes a Button inside a list item present itself to UI Automation as that item. DummyButton
 * creates a DummyButtonAutomationPeer, which reports the control type ListItem and class name
 * DummyButton, and takes its name, bounds, position in set and set size from the nearest ancestor
 * ListBoxItemAutomationPeer. It also answers the SelectionItem pattern with itself and forwards
 * IsSelected, SelectionContainer and the selection calls to that ancestor. With no such ancestor,
 * the overrides fall back to the button's own values, IsSelected is false, SelectionContainer is
 * null and the selection calls do nothing.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace PCWidget.View
{
    /// <summary>
    /// ダミーボタン用オートメーションピア
    /// </summary>
    public class DummyButtonAutomationPeer : ButtonAutomationPeer, ISelectionItemProvider
    {
        /// <summary>
        /// アイテムオートメーションピア
        /// </summary>
        private ListBoxItemAutomationPeer? ItemAutomationPeer
        {
            // The ancestor is searched again on each access by walking GetParent up the peer tree,
            // and the first ListBoxItemAutomationPeer met is used.
            get
            {
                for (AutomationPeer peer = GetParent(); peer != null; peer = peer.GetParent())
                {
                    if (peer is ListBoxItemAutomationPeer item)
                    {
                        return item;
                    }
                }
                // Reaching the root without a list item yields null, which each caller turns into
                // its fallback.
                return null;
            }
        }

        /// <summary>
        /// 選択アイテムのプロバイダー
        /// </summary>
        private ISelectionItemProvider? SelectionItemProvider => ItemAutomationPeer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="owner">ダミーボタン</param>
        public DummyButtonAutomationPeer(DummyButton owner) : base(owner)
        {
        }


        /// <summary>
        /// オートメーションコントロールの種類を指定します
        /// </summary>
        /// <returns>リストアイテム</returns>
        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.ListItem;

        /// <summary>
        /// オートメーションコントロールの座標と大きさを指定します
        /// </summary>
        /// <returns>四角形の座標と大きさ</returns>
        protected override Rect GetBoundingRectangleCore() => ItemAutomationPeer?.GetBoundingRectangle() ?? base.GetBoundingRectangleCore();

        /// <summary>
        /// オートメーションコントロールのクラス名を指定します
        /// </summary>
        /// <returns>クラス名</returns>
        protected override string GetClassNameCore() => "DummyButton";

        /// <summary>
        /// オートメーションコントロールの名前を指定します
        /// </summary>
        /// <returns>親のリストアイテムがある場合はその名前、それ以外はボタン自身の名前</returns>
        protected override string GetNameCore() => ItemAutomationPeer?.GetName() ?? base.GetNameCore();

        /// <summary>
        /// 指定したパターンを実装しているかどうか
        /// </summary>
        /// <param name="patternInterface">パターン型</param>
        /// <returns>選択アイテムパターンの場合は自身、それ以外は基底クラスの結果</returns>
        public override object? GetPattern(PatternInterface patternInterface)
        {
            // Returning this for SelectionItem routes selection queries and commands through the
            // forwarding members. Every other pattern comes from ButtonAutomationPeer, so Invoke
            // is still offered.
            if (patternInterface == PatternInterface.SelectionItem)
            {
                return this;
            }
            return base.GetPattern(patternInterface);
        }

        /// <summary>
        /// セット内での位置を返します
        /// </summary>
        /// <returns>親のリストアイテムがある場合はその位置、それ以外は基底クラスの結果</returns>
        protected override int GetPositionInSetCore() => ItemAutomationPeer?.GetPositionInSet() ?? base.GetPositionInSetCore();

        /// <summary>
        /// セットの要素数を返します
        /// </summary>
        /// <returns>親のリストアイテムがある場合はその要素数、それ以外は基底クラスの結果</returns>
        protected override int GetSizeOfSetCore() => ItemAutomationPeer?.GetSizeOfSet() ?? base.GetSizeOfSetCore();

        /// <summary>
        /// ダミーボタンの選択状況
        /// </summary>
        public bool IsSelected => SelectionItemProvider?.IsSelected ?? false;

        /// <summary>
        /// ダミーボタンの選択したコンテナ
        /// </summary>
        public IRawElementProviderSimple? SelectionContainer => SelectionItemProvider?.SelectionContainer;

        /// <summary>
        /// ダミーボタンに選択を追加する
        /// </summary>
        public void AddToSelection() => SelectionItemProvider?.AddToSelection();

        /// <summary>
        /// ダミーボタンの選択を解除する
        /// </summary>
        public void RemoveFromSelection() => SelectionItemProvider?.RemoveFromSelection();

        /// <summary>
        /// ダミーボタンを選択する
        /// </summary>
        public void Select() => SelectionItemProvider?.Select();
    }

    /// <summary>
    /// ダミーボタン
    /// </summary>
    public class DummyButton : Button
    {
        /// <summary>
        /// オートメーションピアの作成を行う
        /// </summary>
        /// <returns>ボタンに対応したオートメーションピア</returns>
        protected override AutomationPeer OnCreateAutomationPeer() => new DummyButtonAutomationPeer(this);
    }
}
