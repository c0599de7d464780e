/*
 * Declares an internal class with no members, so it holds no state.
 */
namespace IXVALIN.Filters.Filter
{
    internal class FilterConverterResult
    {
    }
}
