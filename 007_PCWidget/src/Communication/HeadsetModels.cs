/*
 * Static readonly string tags for three headset models and an Ignore marker.
 */
namespace PCWidget.Communication
{
    public static class HeadsetModels
    {
        public static readonly string GH_H = @"GH_H";
        public static readonly string GH_M = @"GH_M";
        public static readonly string GH_L = @"GH_L";

        public static readonly string Ignore = @"INGNORE";
    }
}
