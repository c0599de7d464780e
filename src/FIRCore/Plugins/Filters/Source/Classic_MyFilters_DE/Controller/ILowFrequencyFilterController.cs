/*
 * Contract for a disposable controller whose only member exposes its view as an untyped object,
 * ready to be inserted into a host view.
 */
using System;
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Model;
using IXVALIN.Filters.Operations;
using S4.Plugin.Interfaces;

namespace IXVALIN.Filters.Controller
{
    internal interface ILowFrequencyFilterController : IDisposable
    {
        object View { get; }
    }
}
