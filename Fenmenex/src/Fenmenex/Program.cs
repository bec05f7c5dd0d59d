/*
 * Sets up an 800×600 window, registers the shared font and textures, fixes the update rate at 60
 * and starts on the menu scene. Two handlers then update and draw an FPS/UPS readout on each game
 * tick and frame.
 */
using System;
using Smart2DGameFramework;
using Smart2DGameFramework.Window;
using Smart2DGameFramework.Graphics;

namespace Fenmenex
{
	static class Program
	{
		static GameHandler _game;
		static Text _diagnostics;
		static void Main()
		{
			_game = new GameHandler(new RenderWindow("LIGA 24 - Karuzela",800,600));
			// Assets go into the shared content store before any scene is built, since the game
			// scene looks up "default", "block" and "particle" by key.
			_game.Content.Fonts.Add("default",new Font(Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + @"\arial.ttf"));
			_game.Content.Textures.Add("particle",new Texture(Environment.CurrentDirectory + @"\particle.png"));
			_game.Content.Textures.Add("block",new Texture(Environment.CurrentDirectory + @"\block.png"));
			_game.GameSpeed = 60;
			_game.MaxSkippedFrames = 30;
			_game.Window.UseVerticalSynchronization = true;
			_game.ClearColor = Color.Black;
			_game.CurrentScene = new ScnMenu(_game);
			_diagnostics = new Text("FPS: n/a UPS: n/a",_game.Content.Fonts["default"],12);
			// Anchors the readout 96 pixels from the right edge at the top.
			_diagnostics.Position = new Vector2(_game.Window.Width - 96,0);
			_game.Updated += _game_OnUpdate;
			_game.Rendered += _game_OnRender;
			_game.Run();
		}
		
		static void _game_OnUpdate(object sender, EventArgs e)
		{
			_diagnostics.DisplayedString = "FPS: " + _game.Fps + " UPS: " + _game.Ups;
		}

		static void _game_OnRender(object sender, EventArgs e)
		{
			_diagnostics.Render(_game);
		}
	}
}
