// Stand-in for the Unity engine's Shader (not served by any registry): a name only.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
