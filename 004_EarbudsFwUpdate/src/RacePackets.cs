/*
 * Declares an internal class RacePackets that has no members at all.
 */
using FwUpdateSharedLib;

namespace EarbudsFwUpdate
{
    internal class RacePackets
    {
    }
}
