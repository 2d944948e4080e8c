/*
 * Declares an internal class that holds no state and has only an empty constructor.
 */
namespace EarbudsFwUpdate
{
    internal class RaceParam
    {
        public RaceParam()
        {
        }
    }
}
