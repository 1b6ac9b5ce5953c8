using System;

namespace Perception
{
    /// <summary>
    /// What the camera perceives around it; OnCeilingChanged tells whether it is now under a
    /// ceiling.
    /// </summary>
    public interface ICameraPerceptionController
    {
        event Action<bool> OnCeilingChanged;
    }
}
