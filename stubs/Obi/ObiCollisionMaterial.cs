// Stand-in for the Obi particle physics engine's collision material (not served by any registry).
using UnityEngine;

namespace Obi
{
    public class ObiCollisionMaterial : ScriptableObject
    {
    }
}
