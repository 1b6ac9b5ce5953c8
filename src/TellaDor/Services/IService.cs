using System;

namespace TellaDor.Services
{
    /// <summary>
    /// A service that may need time to get ready; OnServiceReady is raised once it is.
    /// </summary>
    public interface IService
    {
        bool IsServiceReady { get; }

        event Action<IService> OnServiceReady;
    }
}
