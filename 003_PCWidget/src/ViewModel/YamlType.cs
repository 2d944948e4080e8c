/*
 * Game, Chat and Mic are fixed explicitly at 0, 1 and 2.
 */
namespace PCWidget.ViewModel
{
    public enum YamlType
    {
        Game = 0,
        Chat = 1,
        Mic = 2
    }
}
