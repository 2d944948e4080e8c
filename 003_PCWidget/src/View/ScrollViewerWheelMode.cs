namespace PCWidget.View
{
    public enum ScrollViewerWheelMode
    {
        // Behaves the same as the default ScrollViewer.
        Normal,

        // SelectionChanged events that occur outside the visible range of the ScrollViewer will not propagate
        OnlyVisible,

        // Customized ScrollViewer wheel behavior.
        Auto,

        // Used by ScrollViewerAttachmentBehavior: the wheel does not scroll, scrolls vertically
        // only, or scrolls horizontally only.
        None,
        VerticalOnly,
        HorizontalOnly,
    }
}
