/*
 * Names the two filter sets a view can show: Rdnet and Local.
 */
namespace IXVALIN.Filters.Gui.Interfaces
{
    public enum FilterSetTypes
    {
       Rdnet, Local
    }
}
