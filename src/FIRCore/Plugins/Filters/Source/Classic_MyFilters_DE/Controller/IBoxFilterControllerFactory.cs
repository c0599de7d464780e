/*
 * Factory contract that builds a box filter controller from one filter model and the shared
 * filter-set-type model.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Controller
{
    internal interface IBoxFilterControllerFactory
    {
        IBoxFilterController Create(IFilter highFrequencyFilterModel, IFilterSetType filterSetTypeModel);
    }
}
