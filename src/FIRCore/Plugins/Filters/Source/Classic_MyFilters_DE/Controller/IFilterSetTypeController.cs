/*
 * Declares an empty internal contract that only adds IDisposable's Dispose.
 */
using System;

namespace IXVALIN.Filters.Controller
{
    internal interface IFilterSetTypeController : IDisposable
    {
    }
}
