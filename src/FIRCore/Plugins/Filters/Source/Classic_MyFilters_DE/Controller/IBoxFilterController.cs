/*
 * Contract for a disposable controller that exposes its view as an untyped object and can show or
 * hide it.
 */
using System;
using IXVALIN.Filters.Model;

namespace IXVALIN.Filters.Controller
{
    internal interface IBoxFilterController : IDisposable
    {
        object View { get; }

        void SetVisible(bool visible);
    }
}
