/*
 * Operation contract that applies a new RdNet display name to a given filter.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Operations
{
    internal interface IChangeHighFrequencyFilterOperation
    {
        void Execute(IFilter highFrequencyFilter, string newRdnetDisplayName);
    }
}
