// Stand-in for a contact of the Obi particle physics engine (not served by any registry): a
// particle's solver index, the id of the collider it touches and the signed distance from the
// particle's surface to it (negative inside).
namespace Obi
{
    public struct ObiContact
    {
        public int particle;
        public int other;
        public float distance;
    }
}
