/*
 * Factory contract that builds a low-frequency filter controller from a filter model and the
 * filter-set-type model.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Controller
{
    internal interface ILowFrequencyFilterControllerFactory
    {
        ILowFrequencyFilterController Create(IFilter lowFrequencyFilterModel, IFilterSetType filterSetTypeModel);
    }
}
