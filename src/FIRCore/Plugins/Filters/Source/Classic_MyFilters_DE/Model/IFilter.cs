/*
 * Model of one filter slot: its RdNet display name, plus an event raised when that name changes.
 */
using System;

namespace IXVALIN.Filters.Model
{
    internal interface IFilter
    {
        string RdnetDisplayName { get; set; }

        event Action RdnetDisplayNameChanged;
    }
}
