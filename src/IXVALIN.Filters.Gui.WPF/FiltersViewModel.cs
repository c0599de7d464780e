/*
 * Backs a panel with one low-frequency filter view, one sub-frequency filter view and a list of
 * high-frequency filter views that can grow or shrink, plus enable flags and counters for the low
 * and high frequency lift. Commands and the two bool properties turn UI actions into plain Action
 * events. The views, flags and counters are pushed in from outside through the IFiltersView
 * members and reach the UI through PropertyChanged and the ObservableCollection. A second,
 * internal IFiltersView supplies fixed sample data and throws on every mutating call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Gui.WPF.Command;
using IXVALIN.Utils;

namespace IXVALIN.Filters.Gui.WPF
{
    public class FiltersViewModel : IFiltersView, INotifyPropertyChanged
    {
        private FilterSetTypes _activeFilterSet;
        private bool _lowFrequencyLiftUpEnabled;
        private bool _lowFrequencyLiftDownEnabled;
        private bool _highFrequencyLiftUpEnabled;
        private bool _highFrequencyLiftDownEnabled;
        private int _lowFrequencyLiftCounter;
        private int _highFrequencyLiftCounter;
        private Visibility _subwooferFilterVisible;

        /// <summary>
        /// Changed only through AppendHighFrequencyFilterViews and RemoveHighFrequencyFilterViews.
        /// Each Add or RemoveAt raises CollectionChanged, so a bound list updates item by item.
        /// </summary>
        public ObservableCollection<IFilterView> HighFrequencyFilterViews { get; } =
            new ObservableCollection<IFilterView>();

        public FiltersViewModel()        
        {
            // Creates its own view and makes itself that view's DataContext, so the bindings in
            // FiltersView read this instance; Control hands that view out as object.
            Control = new FiltersView { DataContext = this };

            // Each command ignores its parameter and only raises the matching event, and with no
            // subscriber the null-conditional call does nothing. The commands never consult the
            // Enabled flags themselves.
            LowFrequencyUp = new RelayCommand(() => LowFrequencyLiftUpRequested?.Invoke());
            LowFrequencyDown = new RelayCommand(() => LowFrequencyLiftDownRequested?.Invoke());
            HighFrequencyUp = new RelayCommand(() => HighFrequencyLiftUpRequested?.Invoke());
            HighFrequencyDown = new RelayCommand(() => HighFrequencyLiftDownRequested?.Invoke());
        }
		

        public object Control { get; }

        public FilterSetTypes ActiveFilterSet
        {
            get => _activeFilterSet;
            set
            {
                // Setting the current value returns early, so no notifications fire. Otherwise all
                // three names are raised, including the two bool projections that read the same
                // field.
                if (_activeFilterSet == value)
                {
                    return;
                }
                // Unlike the two bool setters below, this setter does not raise
                // ActiveFilterSetChanged, so a value set from code is not reported back as a
                // selection.
                _activeFilterSet = value;
                OnPropertyChanged(nameof(FilterSetTypeIsRdnet));
                OnPropertyChanged(nameof(FilterSetTypeIsLocal));
                OnPropertyChanged(nameof(ActiveFilterSet));
            }
        }

        public void InsertLowFrequencyFilterView(object lowFrequencyFilterView)
        {
            // The as cast turns an argument that is not an IFilterView into null instead of
            // throwing. The notification is raised either way, so the bound slot then shows
            // nothing.
            LowFrequencyFilterView = lowFrequencyFilterView as IFilterView;
            OnPropertyChanged(nameof(LowFrequencyFilterView));
        }

        public void InsertSubFrequencyFilterView(object subFrequencyFilterView)
        {
            SubFrequencyFilterView = subFrequencyFilterView as IFilterView;
            OnPropertyChanged(nameof(SubFrequencyFilterView));
        }

        public void AppendHighFrequencyFilterViews(IEnumerable<object> highFrequencyFilterViews)
        {
            foreach (var view in highFrequencyFilterViews)
            {
                // The hard cast throws InvalidCastException on the first item that is not an
                // IFilterView, and items added before it stay in the collection.
                HighFrequencyFilterViews.Add((IFilterView)view);
            }
        }

        public void RemoveHighFrequencyFilterViews(int numberOfViewsToRemove)
        {
            // Views are removed from the end, so with five views and an argument of 2 the first
            // three remain. Zero or a negative count removes nothing. Asking for more than Count
            // removes every view and then throws ArgumentOutOfRangeException when the index Count
            // - 1 reaches -1.
            for (int i = 0; i < numberOfViewsToRemove; i++)
            {
                HighFrequencyFilterViews.RemoveAt(HighFrequencyFilterViews.Count - 1);
            }
        }

        /// <summary>
        /// Raised by the four commands built in the constructor.
        /// </summary>
        public event Action LowFrequencyLiftUpRequested;
        public event Action LowFrequencyLiftDownRequested;
        public event Action HighFrequencyLiftUpRequested;
        public event Action HighFrequencyLiftDownRequested;

        /// <summary>
        /// This setter, the other three Enabled setters and the two counter setters notify only on
        /// a real change, so repeated identical pushes cause no UI refresh.
        /// </summary>
        public bool LowFrequencyLiftUpEnabled
        {
            get => _lowFrequencyLiftUpEnabled;
            set
            {
                if (_lowFrequencyLiftUpEnabled != value)
                {
                    _lowFrequencyLiftUpEnabled = value;
                    OnPropertyChanged(nameof(LowFrequencyLiftUpEnabled));
                }
            }
        }

        public bool LowFrequencyLiftDownEnabled
        {
            get => _lowFrequencyLiftDownEnabled;
            set
            {
                if (_lowFrequencyLiftDownEnabled != value)
                {
                    _lowFrequencyLiftDownEnabled = value;
                    OnPropertyChanged(nameof(LowFrequencyLiftDownEnabled));
                }
            }
        }

        public bool HighFrequencyLiftUpEnabled
        {
            get => _highFrequencyLiftUpEnabled;
            set
            {
                if (_highFrequencyLiftUpEnabled != value)
                {
                    _highFrequencyLiftUpEnabled = value;
                    OnPropertyChanged(nameof(HighFrequencyLiftUpEnabled));
                }
            }
        }

        public bool HighFrequencyLiftDownEnabled
        {
            get => _highFrequencyLiftDownEnabled;
            set
            {
                if (_highFrequencyLiftDownEnabled != value)
                {
                    _highFrequencyLiftDownEnabled = value;
                    OnPropertyChanged(nameof(HighFrequencyLiftDownEnabled));
                }
            }
        }

        public int LowFrequencyLiftCounter
        {
            get => _lowFrequencyLiftCounter;
            set
            {
                if (_lowFrequencyLiftCounter != value)
                {
                    _lowFrequencyLiftCounter = value;
                    OnPropertyChanged(nameof(LowFrequencyLiftCounter));
                }
            }
        }

        public int HighFrequencyLiftCounter
        {
            get => _highFrequencyLiftCounter;
            set
            {
                if (_highFrequencyLiftCounter != value)
                {
                    _highFrequencyLiftCounter = value;
                    OnPropertyChanged(nameof(HighFrequencyLiftCounter));
                }
            }
        }

        /// <summary>
        /// Set only through the Insert methods, which raise the notification that the private
        /// setter itself does not.
        /// </summary>
        public IFilterView LowFrequencyFilterView { get; private set; }

        public IFilterView SubFrequencyFilterView { get; private set; }

        /// <summary>
        /// Notifies on every set, even when the value is unchanged, unlike the Enabled flags and
        /// counters.
        /// </summary>
        public Visibility SubwooferFilterVisible
        {
            get => _subwooferFilterVisible;
            set
            {
                _subwooferFilterVisible = value;
                OnPropertyChanged(nameof(SubwooferFilterVisible));
            }
        }

        /// <summary>
        /// Raised only by the FilterSetTypeIsRdnet and FilterSetTypeIsLocal setters, not by
        /// ActiveFilterSet.
        /// </summary>
        public event Action ActiveFilterSetChanged;

        public event PropertyChangedEventHandler PropertyChanged;
        public ICommand LowFrequencyUp { get; private set; }
        public ICommand LowFrequencyDown { get; private set; }
        public ICommand HighFrequencyUp { get; private set; }
        public ICommand HighFrequencyDown { get; private set; }
        
        /// <summary>
        /// A bool view of the active set for binding; the getter compares the shared field with
        /// FilterSetTypes.Rdnet.
        /// </summary>
        public bool FilterSetTypeIsRdnet
        {
            get => _activeFilterSet == FilterSetTypes.Rdnet;
            set
            {
                // Writing true selects Rdnet and false selects Local. Both bool names are raised
                // but ActiveFilterSet is not, and ActiveFilterSetChanged fires on every set, even
                // if the value did not change.
                _activeFilterSet = value ? FilterSetTypes.Rdnet : FilterSetTypes.Local;
                OnPropertyChanged(nameof(FilterSetTypeIsRdnet));
                OnPropertyChanged(nameof(FilterSetTypeIsLocal));
                ActiveFilterSetChanged?.Invoke();
            }
        }

        public bool FilterSetTypeIsLocal
        {
            get => _activeFilterSet == FilterSetTypes.Local;
            set
            {
                // Mirror of FilterSetTypeIsRdnet: true selects Local and false selects Rdnet.
                _activeFilterSet = value ? FilterSetTypes.Local : FilterSetTypes.Rdnet;
                OnPropertyChanged(nameof(FilterSetTypeIsRdnet));
                OnPropertyChanged(nameof(FilterSetTypeIsLocal));
                ActiveFilterSetChanged?.Invoke();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// An IFiltersView with preset lists, selections and counters. Control stays null and the four
    /// mutating methods throw NotSupportedException, so its data can only be read.
    /// </summary>
    internal class FiltersViewModelDesignTimeExample : IFiltersView
    {
        private Visibility _subwooferFilterVisible;

        /// <summary>
        /// The arguments map to the nested FilterView constructor in this order: Rdnet list, Local
        /// list, selected Rdnet name, selected Local name.
        /// </summary>
        public IFilterView LowFrequencyFilterView { get; } =
            new FilterView(
                new[] {"low1", "low2", "low2"},
                new[] {"E", "F"},
                "low1",
                "F");

        public IFilterView SubFrequencyFilterView { get; } =
            new FilterView(
                new[] { "low1", "low2", "low2" },
                new[] { "E", "F" },
                "low1",
                "F");


        public ObservableCollection<IFilterView> HighFrequencyFilterViews { get; } =
            new ObservableCollection<IFilterView>();

        /// <summary>
        /// Adds three high-frequency entries with lists of different lengths, each with a selection
        /// taken from its own lists.
        /// </summary>
        public FiltersViewModelDesignTimeExample()
        {
            HighFrequencyFilterViews.Add(
                new FilterView(
                    new[] { "1", "2", "3", "4" },
                    new[] { "A", "B", "C" },
                    "2",
                    "B"
                ));

            HighFrequencyFilterViews.Add(
                new FilterView(
                    new[] { "1", "2", "3", "4", "5" },
                    new[] { "A", "B", "C", "D" },
                    "3",
                    "C"
                ));

            HighFrequencyFilterViews.Add(
                new FilterView(
                    new[] { "1", "2", "3" },
                    new[] { "A", "B" },
                    "1",
                    "A"
                ));
        }

        public object Control { get; }

        public FilterSetTypes ActiveFilterSet { get; set; }

        public void InsertLowFrequencyFilterView(object lowFrequencyFilterView)
        {
            throw new NotSupportedException();
        }

        public void InsertSubFrequencyFilterView(object subFrequencyFilterView)
        {
            throw new NotSupportedException();
        }

        public void AppendHighFrequencyFilterViews(IEnumerable<object> highFrequencyFilterViews)
        {
            throw new NotSupportedException();
        }

        public void RemoveHighFrequencyFilterViews(int numberOfViewsToRemove)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A minimal IFilterView with plain auto-properties that keeps the lists in the given order
        /// without reversing them.
        /// </summary>
        private class FilterView : IFilterView
        {
            private Visibility _visible;

            public FilterView(IEnumerable<string> availableFiltersRdnet,IEnumerable<string> availableFiltersLocal, string selectedFrequencyRdnet, string selectedFrequencyLocal)
            {
                AvailableFiltersRdnet = availableFiltersRdnet;
                AvailableFiltersLocal = availableFiltersLocal;
                SelectedFilterRdnet = selectedFrequencyRdnet;
                SelectedFilterLocal = selectedFrequencyLocal;
            }

            public FilterSetTypes ActiveFilterSet { get; set; }
            public string SelectedFilterRdnet { get; set; }
            public string SelectedFilterLocal { get; set; }
            public IEnumerable<string> AvailableFiltersRdnet { get; set; }
            public IEnumerable<string> AvailableFiltersLocal { get; set; }
            public event Action SelectedFilterRdnetChanged;
            public event Action SelectedFilterLocalChanged;
            public object Control { get; }

            public Visibility Visible
            {
                get => _visible;
                set
                {
                    _visible = value;
                    OnPropertyChanged(nameof(Visible));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool LowFrequencyLiftUpEnabled { get; set; }
        public bool LowFrequencyLiftDownEnabled { get; set; }
        public bool HighFrequencyLiftUpEnabled { get; set; }
        public bool HighFrequencyLiftDownEnabled { get; set; }
        public event Action LowFrequencyLiftUpRequested;
        public event Action LowFrequencyLiftDownRequested;
        public event Action HighFrequencyLiftUpRequested;
        public event Action HighFrequencyLiftDownRequested;

        /// <summary>
        /// Both counters return constants, 5 here and 20 for the high-frequency one, and their
        /// setters discard the value.
        /// </summary>
        public int LowFrequencyLiftCounter
        {
            get => 5;
            set { }
        }

        public int HighFrequencyLiftCounter
        {
            get => 20;
            set { }
        }
        /// <summary>
        /// Notifies on every set, as in FiltersViewModel.
        /// </summary>
        public Visibility SubwooferFilterVisible
        {
            get => _subwooferFilterVisible;
            set
            {
                _subwooferFilterVisible = value;
                OnPropertyChanged(nameof(SubwooferFilterVisible));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event Action ActiveFilterSetChanged;
    }
}
