/*
 * Freezable collection of Behavior objects that a Style can assign to an element through the
 * StyleBehaviors attached property. The property is registered without a default or a change
 * callback, so setting it only stores the collection on the element.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace PCWidget.View
{
    /// <summary>
    /// Styleにビヘイビアを添付SetterにするためのDependencyProperty
    /// </summary>
    public class StyleBehaviorCollection : FreezableCollection<Behavior> 
    {
        //添付プロパティ
        public static readonly DependencyProperty StyleBehaviorsProperty =
            DependencyProperty.RegisterAttached(
                "StyleBehaviors",
                typeof(StyleBehaviorCollection),
                typeof(StyleBehaviorCollection));
        //Style.Behaviorsプロパティ取得
        public static StyleBehaviorCollection GetStyleBehaviors(DependencyObject obj)
        {
            return (StyleBehaviorCollection)obj.GetValue(StyleBehaviorsProperty);
        }

        //Style.Behaviorsプロパティ設定
        public static void SetStyleBehaviors(
            DependencyObject obj,
            StyleBehaviorCollection value)
        {
            obj.SetValue(StyleBehaviorsProperty, value);
        }

        /// <summary>
        /// Clone and other Freezable copies are created through this override, so a copy stays a
        /// StyleBehaviorCollection rather than a plain FreezableCollection.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new StyleBehaviorCollection();
        }
    }
}
