/*
 * Factory contract that builds a low-frequency lift controller bound to the IFiltersView passed
 * in.
 */
using IXVALIN.Filters.Controller;
using IXVALIN.Filters.Gui.Interfaces;

namespace IXVALIN.Filters.Controller
{
    internal interface ILowFrequencyLiftControllerFactory
    {
        ILowFrequencyLiftController Create(IFiltersView filtersView);
    }
}
