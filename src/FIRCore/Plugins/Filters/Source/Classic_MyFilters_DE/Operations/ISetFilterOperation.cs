/*
 * Operation contract that sets one box's filter from a low/high RdNet name pair and a sub flag.
 */
namespace IXVALIN.Filters.Operations
{
    internal interface ISetFilterOperation
    {
        void SetFilter(int boxIndex, string lowFrequencyRdnet, string highFrequencyRdnet, bool sub);
    }
}
