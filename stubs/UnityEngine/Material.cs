// Stand-in for the Unity engine's Material (not served by any registry): nothing renders it.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }
}
