/*
 * Holds one filter selector's state: a list of available filter names and a selected name for each
 * of the FilterSetTypes values Rdnet and Local. The state is exposed to a binding UI through
 * PropertyChanged and to other code through the IFilterView members. Each selected name has two
 * properties over one field. The plain property notifies the UI, and the ToBindTo property raises
 * the matching Selected...Changed event. So a change made in code updates the screen without
 * raising that event, while a change made through binding raises it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Utils;

namespace IXVALIN.Filters.Gui.WPF
{
    public class FilterViewModel : IFilterView, INotifyPropertyChanged
    {
        private IEnumerable<string> _availableFiltersRdNet;
        private IEnumerable<string> _availableFiltersLocal;
        private string _selectedFilterRdnet;
        private string _selectedFilterLocal;
        private FilterSetTypes _activeFilterSet;
        private Visibility _visible;

        public FilterSetTypes ActiveFilterSet
        {
            get => _activeFilterSet;
            set
            {
                _activeFilterSet = value;
                OnPropertyChanged(nameof(ActiveFilterSet));
            }
        }

        /// <summary>
        /// Set from code, it raises PropertyChanged under the ToBindTo name so the bound control
        /// refreshes. It does not raise SelectedFilterRdnetChanged, so the change is not reported
        /// back as a selection, and setting the same value does nothing.
        /// </summary>
        public string SelectedFilterRdnet
        {
            get => _selectedFilterRdnet;
            set
            {
                if (_selectedFilterRdnet != value)
                {
                    _selectedFilterRdnet = value;
                    OnPropertyChanged(nameof(SelectedFilterRdnetToBindTo));
                }
            }
        }

        public string SelectedFilterLocal
        {
            get => _selectedFilterLocal;
            set
            {
                if (_selectedFilterLocal != value)
                {
                    _selectedFilterLocal = value;
                    OnPropertyChanged(nameof(SelectedFilterLocalToBindTo));
                }
            }
        }

        public IEnumerable<string> AvailableFiltersRdnet
        {
            get => _availableFiltersRdNet;
            set
            {
                // The sequence is copied and stored reversed, so ["a","b","c"] is exposed as
                // ["c","b","a"]. A null value makes the List constructor throw before any state
                // changes.
                var shownOppositeOrder = new List<string>(value);
                shownOppositeOrder.Reverse();
                _availableFiltersRdNet = shownOppositeOrder;
                OnPropertyChanged(nameof(AvailableFiltersRdnet));
            }
        }

        public IEnumerable<string> AvailableFiltersLocal
        {
            get => _availableFiltersLocal;
            set
            {
                var shownOppositeOrder = new List<string>(value);
                shownOppositeOrder.Reverse();
                _availableFiltersLocal = shownOppositeOrder;
                OnPropertyChanged(nameof(AvailableFiltersLocal));
            }
        }

        public event Action SelectedFilterRdnetChanged;
        public event Action SelectedFilterLocalChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Written by binding, it raises SelectedFilterRdnetChanged only when the value differs,
        /// and raises no PropertyChanged because the bound control already shows the value.
        /// </summary>
        public string SelectedFilterRdnetToBindTo
        {
            get => _selectedFilterRdnet;
            set
            {
                if (_selectedFilterRdnet != value)
                {
                    _selectedFilterRdnet = value;
                    SelectedFilterRdnetChanged.Raise();
                }
            }
        }

        public string SelectedFilterLocalToBindTo
        {
            get => _selectedFilterLocal;
            set
            {
                if (_selectedFilterLocal != value)
                {
                    _selectedFilterLocal = value;
                    SelectedFilterLocalChanged.Raise();
                }
            }
        }

        public Visibility Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
