// Stand-in for SFML.Net (stubs/SFML): only the text styles, valued as CSFML's sfTextStyle.
namespace SFML.Graphics
{
    public class String2D
    {
        public enum Styles { Regular = 0, Bold = 1, Italic = 2, Underlined = 4 }
    }
}
