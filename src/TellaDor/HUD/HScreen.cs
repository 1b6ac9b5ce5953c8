using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The start of the panels: at Start, initialises every panel handler under it with the
    /// descriptor on the handler's GameObject.
    /// </summary>
    public class HScreen : MonoBehaviour, IHScreen
    {
        private void Start()
        {
            foreach (TruckPanelHandler handler in GetComponentsInChildren<TruckPanelHandler>(true))
            {
                handler.InitializeComponent(this, handler.GetComponent<IHComponentDescriptor>());
            }
        }
    }
}
