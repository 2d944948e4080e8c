/*
 * IUpdateViewModel takes two update-state calls with optional data. IFwUpdateViewModel adds
 * IsVisibleUpdate and also gets IUpdateViewModel through IFwUpdateViewModelBase.
 */
namespace PCWidget.ViewModel
{
    public interface IUpdateViewModel
    {
        public void UpdateNewerAvailable(object exParam = null);
        public void UpdateDisable(object exParam = null);
    }

    public interface IFwUpdateViewModel : IFwUpdateViewModelBase, IUpdateViewModel
    {
        public bool IsVisibleUpdate { get; set; }
    }
}
