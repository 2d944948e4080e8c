/*
 * Contracts for rectangle selection. A container reports whether selecting is available, yields
 * its items and hears when selecting starts or stops, and each item is told Selected or
 * UnSelected.
 */
using System.Collections.Generic;

namespace PCWidget.View
{
    public interface IRectangleSelectingDataContext
    {
        bool IsSelectingAvailable();
        IEnumerable<IRectangleSelectingItemDataContext> GetItemDataContexts();
        void OnSelectingChanged(bool isSelecting);
    }

    public interface IRectangleSelectingItemDataContext
    {
        void Notify(RECTANGLE_SELECT_STATUS status);
    }

    public enum RECTANGLE_SELECT_STATUS
    {
        Selected,
        UnSelected,
    }

}
