/*
 * Operation contract whose Execute takes only the new low-frequency RdNet display name.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Operations
{
    internal interface IChangeLowFrequencyFilterOperation
    {
        void Execute(string newLowFrequencyRdnetDisplayName);
    }
}
