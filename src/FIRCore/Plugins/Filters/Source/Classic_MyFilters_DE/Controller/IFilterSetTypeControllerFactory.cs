/*
 * Factory contract that builds a filter-set-type controller bound to the given filters view.
 */
using IXVALIN.Filters.Gui.Interfaces;

namespace IXVALIN.Filters.Controller
{
    internal interface IFilterSetTypeControllerFactory
    {
        IFilterSetTypeController Create(IFiltersView view);
    }
}
