/*
 * Operation contract that applies a new Model.FilterSetTypes value.
 */
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Operations
{
    internal interface IChangeFilterSetTypeOperation
    {
        void Execute(FilterSetTypes value);
    }
}
