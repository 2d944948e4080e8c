/*
 * Internal help focus kinds: close only 0, with link 1, with inline link 2.
 */
namespace PCWidget.ViewModel
{
    internal enum HelpFocusType
    {
        CLOSE_ONLY = 0,
        WITH_LINK = 1,
        WITH_INLINE_LINK = 2,
    }
}
