/*
 * Central model contract. It ties together the filter-set type, one low-frequency filter, one
 * sub-frequency filter, a read-only list of high-frequency filters, and the line array mechanics
 * with its module list. Callers cannot edit the high-frequency list directly; it changes only
 * through the append and remove-last methods, and HighFrequencyFiltersCountChanged is declared
 * alongside them. The two lift counters and the per-filter lift state each have their own change
 * event.
 */
using System;
using System.Collections.Generic;
using S4.Plugin.LineArrayMechanics;

namespace IXVALIN.Filters.Model
{
    internal interface IModel
    {
        IFilterSetType FilterSetType { get; }
        IFilter LowFrequencyFilter { get; }
        IFilter SubFrequencyFilter { get; }
        IReadOnlyList<IFilter> HighFrequencyFilters { get; }
        ILineArrayMechanics LineArrayMechanics { get; }
        List<IElement> LineArrayModules { get; }
        event Action HighFrequencyFiltersCountChanged;
        void AppendHighFrequencyFilters(IEnumerable<IFilter> valuesToAppend);
        void RemoveLastHighFrequencyFilters(int numberOfValuesToRemove);

        int LowFrequencyLiftCounter { get; set; }
        int HighFrequencyLiftCounter { get; set; }
        event Action LowFrequencyLiftCounterChanged;
        event Action HighFrequencyLiftCounterChanged;

        IReadOnlyList<int> HighFrequencyFiltersLiftState { get; set; }
        event Action HighFrequencyFiltersLiftStateChanged;

        bool IsSub(int i);
        bool HasSub();
    }
}
