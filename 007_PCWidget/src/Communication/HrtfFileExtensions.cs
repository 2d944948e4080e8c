namespace PCWidget.Communication
{
    /// <summary>
    /// Each extension includes its leading dot, so it is appended straight to a base name.
    /// </summary>
    public static class HrtfFileExtensions
    {
        //--- for game industry demand START ---
        public static readonly string Hki = @".hki";
        //--- for game industry demand END ---

        public static readonly string Ba = @".ba";
        public static readonly string Bin = @".bin";
    }
}
