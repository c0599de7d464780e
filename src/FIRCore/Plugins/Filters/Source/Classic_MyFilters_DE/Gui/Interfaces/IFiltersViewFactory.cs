/*
 * Factory contract whose Create method returns an IFiltersView.
 */
namespace IXVALIN.Filters.Gui.Interfaces
{
    public interface IFiltersViewFactory
    {
        IFiltersView Create();
    }
}
