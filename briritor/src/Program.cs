/*
 * Entry point that creates an 800×600 render window and its GameHandler, sets GameSpeed to 60 and
 * MaxSkippedFrames to 5, installs ScnGame, then starts the loop.
 */
using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Particles;
using Smart2DGameFramework.ScenesAndObjects;
using Smart2DGameFramework.Window;

namespace briritor
{
    static class Program
    {
        static GameHandler _game;
        static void Main()
        {
            _game = new GameHandler(new RenderWindow("xd", 800, 600));
            _game.GameSpeed = 60;
            _game.MaxSkippedFrames = 5;
            // The scene is built after the speed settings are applied, and its constructor
            // immediately creates the player and window against this handler.
            _game.CurrentScene = new GameScenes.ScnGame(_game);
            _game.Run();
        }
    }
}
