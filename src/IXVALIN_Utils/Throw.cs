/*
 * A guard helper that throws ArgumentNullException, naming the given parameter, when the value is
 * null.
 */
using System;

namespace IXVALIN.Utils
{
    public static class Throw
    {
        public static void IfNull(object o, string parameterName)
        {
            if (o == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
