using PCWidget.ViewModel;

namespace PCWidget.Communication
{
    /// <summary>
    /// Data of a device that appeared or changed: the tab it belongs to, its icon and its names.
    /// </summary>
    public abstract class DeviceChangedEventArgsBase : EventArgs
    {
        public DeviceTabMenuType MenuType { get; }
        public string IconName { get; }
        public string ModelName { get; }
        public string ModelName2nd { get; }

        protected DeviceChangedEventArgsBase(DeviceTabMenuType menuType, string iconName, string modelName, string modelName2nd)
        {
            MenuType = menuType;
            IconName = iconName;
            ModelName = modelName;
            ModelName2nd = modelName2nd;
        }
    }
}
