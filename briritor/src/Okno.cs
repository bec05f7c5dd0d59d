/*
 * A GUI form bound to the game handler; its title is set on construction, and ScnGame positions
 * and sizes it.
 */
using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Gui;
using Smart2DGameFramework.ScenesAndObjects;

namespace briritor
{
    public class Okno : Form
    {
        public Okno(GameHandler game) : base(game)
        {
            Title.DisplayedString = "testxd";
        }
    }
}
