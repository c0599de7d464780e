/*
 * Operation contract whose Execute takes a single RdNet display name string.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Operations
{
    internal interface IChangeSubFrequencyFilterOperation
    {
        void Execute(string newLowFrequencyRdnetDisplayName);
    }
}
