// Stand-in for Unity UI's Image (not served by any registry): the filled part, from 0 to 1.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
