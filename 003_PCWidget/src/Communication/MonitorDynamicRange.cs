/*
 * Internal dynamic range tag, with SDR as the zero default.
 */
namespace PCWidget.Communication;

// アプリケーションとしての扱いを分けたいので、Dynamic Rangeは列挙子要素に付けるようにした。
internal enum MonitorDynamicRange
{
    SDR = 0,
    HDR = 1,
}
