/*
 * Lets an Action with no subscribers be raised without a null check.
 */
using System;

namespace IXVALIN.Utils
{
    public static class DelegateExtension
    {
        public static void Raise(this Action action)
        {
            action?.Invoke();
        }
    }
}
