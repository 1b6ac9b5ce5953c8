using Perception;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The camera the simulator's logic follows; its perception controller, if it has one, sits
    /// beside it.
    /// </summary>
    public class LogicCamera : MonoBehaviour
    {
        [Inject] private IAWSCameraService _cameraService;

        public ICameraPerceptionController PerceptionController => GetComponent<ICameraPerceptionController>();

        private void Awake()
        {
            _cameraService.SetMainLogicCamera(this);
        }
    }
}
