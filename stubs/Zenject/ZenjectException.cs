// Stand-in for Zenject's ZenjectException (dependency injection; not served by any registry):
// thrown when a binding is missing, ambiguous or cannot be built.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
