/*
 * Exposes four BidirectionalMap lookups between an int filter-set index and an RdNet display name,
 * one for each pairing of high or low frequency with the Rdnet or Local filter set. A name can be
 * found from an index and an index from a name.
 */
using IXVALIN.Utils;

namespace IXVALIN.Filters.Filter
{
    internal interface IIndexToRdnetDisplayNameMap
    {
        BidirectionalMap<int, string> HighFrequencyRdnetFilterSetIndexToRdnetDisplayNameMap { get; }
        BidirectionalMap<int, string> LowFrequencyRdnetFilterSetIndexToRdnetDisplayNameMap { get; }
        BidirectionalMap<int, string> HighFrequencyLocalFilterSetIndexToRdnetDisplayNameMap { get; }
        BidirectionalMap<int, string> LowFrequencyLocalFilterSetIndexToRdnetDisplayNameMap { get; }
    }
}
