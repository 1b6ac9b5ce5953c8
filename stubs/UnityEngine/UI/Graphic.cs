// Stand-in for Unity UI's Graphic (not served by any registry): a UI component drawn in a color on
// a RectTransform; nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform => (RectTransform)transform;
    }
}
