/*
 * Factory contract that builds a sub-frequency filter controller from a filter model and the
 * filter-set-type model.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Controller
{
    internal interface ISubFrequencyFilterControllerFactory
    {
        ISubFrequencyFilterController Create(IFilter subFrequencyFilterModel, IFilterSetType filterSetTypeModel);
    }
}
