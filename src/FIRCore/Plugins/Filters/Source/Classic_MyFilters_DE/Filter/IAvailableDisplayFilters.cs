/*
 * Groups the selectable DisplayFilter entries into three separate sequences (low, high and sub
 * frequency), so each selector can be filled from its own list.
 */
using System.Collections.Generic;

namespace IXVALIN.Filters.Filter
{
    internal interface IAvailableDisplayFilters
    {
        IEnumerable<DisplayFilter> LowFrequencyFilters { get; }
        IEnumerable<DisplayFilter> HighFrequencyFilters { get; }
        IEnumerable<DisplayFilter> SubFrequencyFilters { get; }
    }
}
