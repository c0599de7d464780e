/*
 * View contract for a single filter selector that keeps separate Rdnet and Local selections and
 * option lists side by side. ActiveFilterSet records which of the two sets is active, Visible uses
 * the WPF Visibility type, and each selection raises its own change event.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace IXVALIN.Filters.Gui.Interfaces
{
    public interface IFilterView
    {
        FilterSetTypes ActiveFilterSet { get; set; }
        string SelectedFilterRdnet { get; set; }
        string SelectedFilterLocal { get; set; }
        IEnumerable<string> AvailableFiltersRdnet { get; set; }
        IEnumerable<string> AvailableFiltersLocal { get; set; }
        Visibility Visible { get; set; }

        event Action SelectedFilterRdnetChanged;
        event Action SelectedFilterLocalChanged;
    }
}
