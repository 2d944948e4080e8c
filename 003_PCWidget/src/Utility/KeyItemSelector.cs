/*
 * Picks a DataTemplate for each key item by looking up a resource name on the container. A
 * KeyLabelInfo gets the image or the label template according to IsImageItem, and any other item,
 * null included, gets the blank template.
 */
using PCWidget.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PCWidget.Utility
{
    public class KeyItemSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keyラベル表示用のテンプレートリソース名
        /// </summary>
        public string KeyLabelTemplate { get; set; }

        /// <summary>
        /// Key画像表示用のテンプレートリソース名
        /// </summary>
        public string KeyImageTemplate { get; set; }

        /// <summary>
        /// 無効表示用のテンプレートリソース名
        /// </summary>
        public string BlankKeyTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TryFindResource searches from this element up through its ancestors and the
            // application resources, so a container that is not a FrameworkElement gets no
            // template at all.
            if (container is not FrameworkElement element)
            {
                return null;
            }

            if (item is not KeyLabelInfo keyItem)
            {
                return element.TryFindResource(BlankKeyTemplate) as DataTemplate;
            }

            return keyItem.IsImageItem ?
                element.TryFindResource(KeyImageTemplate) as DataTemplate :
                element.TryFindResource(KeyLabelTemplate) as DataTemplate;
        }
    }
}
