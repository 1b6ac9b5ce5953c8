// Stand-in for the Obi particle physics engine's basic emitter shape (not served by any registry).
namespace Obi
{
    public class ObiEmitterShapeBasic : ObiEmitterShape
    {
    }
}
