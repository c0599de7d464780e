/*
 * Factory contract whose Create method returns an IFilterView.
 */
namespace IXVALIN.Filters.Gui.Interfaces
{
    public interface IFilterViewFactory
    {
        IFilterView Create();
    }
}
