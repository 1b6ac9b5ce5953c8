// Stand-in for Unity UI's Text (not served by any registry): the string a label shows.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
