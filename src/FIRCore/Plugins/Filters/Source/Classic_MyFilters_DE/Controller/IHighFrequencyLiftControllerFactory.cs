/*
 * Factory contract that builds a high-frequency lift controller bound to the IFiltersView passed
 * in.
 */
using IXVALIN.Filters.Controller;
using IXVALIN.Filters.Gui.Interfaces;

namespace IXVALIN.Filters.Controller
{
    internal interface IHighFrequencyLiftControllerFactory
    {
        IHighFrequencyLiftController Create(IFiltersView filtersView);
    }
}
