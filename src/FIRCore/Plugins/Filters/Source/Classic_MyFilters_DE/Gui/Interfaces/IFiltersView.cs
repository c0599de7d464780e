/*
 * View contract for the whole filters panel. It holds one low-frequency and one sub-frequency
 * IFilterView, an observable list of high-frequency views, the active filter set and the subwoofer
 * filter visibility. Child views arrive as untyped objects, which matches the object-typed View of
 * the controllers. Removal takes a count rather than specific views. Lift up and down requests for
 * each band are raised as events, and each has its own enable flag and counter property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Windows;

namespace IXVALIN.Filters.Gui.Interfaces
{
    public interface IFiltersView
    {
        object Control { get; }
        FilterSetTypes ActiveFilterSet { get; set; }
		event Action ActiveFilterSetChanged;
        
        IFilterView LowFrequencyFilterView { get; }
        IFilterView SubFrequencyFilterView { get; }
        ObservableCollection<IFilterView> HighFrequencyFilterViews { get; }
        Visibility SubwooferFilterVisible { get; set; }
        
        void InsertLowFrequencyFilterView(object lowFrequencyFilterView);
		void InsertSubFrequencyFilterView(object subFrequencyFilterView);
        void AppendHighFrequencyFilterViews(IEnumerable<object> highFrequencyFilterViews);

        void RemoveHighFrequencyFilterViews(int numberOfViewsToRemove);

        event Action LowFrequencyLiftUpRequested;
        event Action LowFrequencyLiftDownRequested;
        event Action HighFrequencyLiftUpRequested;
        event Action HighFrequencyLiftDownRequested;

        bool LowFrequencyLiftUpEnabled { get; set; }
        bool LowFrequencyLiftDownEnabled { get; set; }
        bool HighFrequencyLiftUpEnabled { get; set; }
        bool HighFrequencyLiftDownEnabled { get; set; }

        int LowFrequencyLiftCounter { get; set; }
        int HighFrequencyLiftCounter { get; set; }
    }
}
