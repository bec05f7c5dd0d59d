/*
 * Creates an 800x600 window, wraps it in a game handler, makes the spray-paint scene its current
 * scene and starts the handler's run loop.
 */
using System;
using Smart2DGameFramework;
using Smart2DGameFramework.WindowAndInput;
using Smart2DGameFramework.Graphics;

namespace BrideVia
{
    class Program
    {
        static GameHandler _game;

        [STAThread]
        static void Main(string[] args)
        {
            _game = new GameHandler(new Window(new VideoMode(new Vector2(800, 600)), "Pomaluj se szprejem"));
            _game.CurrentScene = new ScnGame(_game);
            _game.Run();
        }

    }
}
