/*
 * Holds the active filter set type and raises TypeChanged when it changes. This FilterSetTypes is
 * a different type from the Gui enum of the same name.
 */
using System;

namespace IXVALIN.Filters.Model
{
    public enum FilterSetTypes
    {
       Rdnet, Local
    }

    internal interface IFilterSetType
    {
        FilterSetTypes Type { get; set; }
        event Action TypeChanged;
    }
}
