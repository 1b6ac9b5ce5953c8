// Stand-in for the Odin Inspector editor asset (not served by any registry): only its namespace is
// named by a using directive. A namespace reaches other assemblies only through a type in it, so
// it holds one internal marker.
namespace Sirenix.OdinInspector
{
    internal static class OdinInspector
    {
    }
}
