/*
 * Chooses the template for a keybind menu from the runtime type of the item. The nested key-group
 * collection gets KeyListTemplate, a collection of EnumItem gets ListTemplate, and anything else,
 * null included, gets BlankTemplate.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PCWidget.ViewModel;

namespace PCWidget.Utility;

/// <summary>
/// アイテムの型に合わせた、テンプレート選択
/// </summary>
public class KeybindMenuContentsSelector: DataTemplateSelector
{
    public string? BlankTemplate    { get; set; }
    public string? KeyListTemplate  { get; set; }
    public string? ListTemplate     { get; set; }

    /// <summary>
    /// DataTemplateを選択します。
    /// </summary>
    /// <param name="item">ビューにバインドされたオブジェクト</param>
    /// <param name="container">アイテムを表示するビューコンテナ</param>
    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        // The properties hold resource keys. TryFindResource yields null when the key is missing,
        // and so does the cast when the resource is not a DataTemplate. Without a
        // FrameworkElement, the base selector decides.
        if (container is FrameworkElement fe)
        {
            if (item is ObservableCollection<KeyValuePair<string, ObservableCollection<KeyValuePair<string, ObservableCollection<KeyboardMouseSilkObject>>>>>)
            {
                return fe.TryFindResource(this.KeyListTemplate) as DataTemplate;
            }

            if (item is ObservableCollection<EnumItem>)
            {
                return fe.TryFindResource(this.ListTemplate) as DataTemplate;
            }

            return fe.TryFindResource(this.BlankTemplate) as DataTemplate;
        }

        return base.SelectTemplate(item, container);
    }
}
