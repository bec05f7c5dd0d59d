/*
 * Opens an 800x600 window, loads three textures, and draws a background and an FPS/UPS readout
 * around the game scene. The scene spawns rubbish on an alarm, and the player steers a bin with
 * the mouse to catch it. Each catch adds a point and shortens the spawn interval. Rubbish that
 * falls past Y 700 costs a life, every multiple of 50 points grants five lives, and the game ends
 * once lives drop below zero. Textures must be loaded before the scene is created, because the
 * scene and the rubbish look them up by key.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Smart2DGameFramework;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.Graphics.Batching;
using Smart2DGameFramework.Logic;
using Smart2DGameFramework.Physics;
using Smart2DGameFramework.WindowAndInput;
using Window = Smart2DGameFramework.WindowAndInput.Window;

namespace CaltaTor
{
    static class Program
    {
        /// <summary>
        /// Shared handler that the event lambdas in Main read from.
        /// </summary>
        private static GameHandler _game;
        // assets
        public static readonly Rectangle GlassRectangle = new Rectangle(
            Vector2.Zero,
            new Vector2(41, 135)
            );

        /// <summary>
        /// These regions of the rubbish texture are picked per type by ObjRubbish, so they must
        /// match that image's layout.
        /// </summary>
        public static readonly Rectangle MetalRectangle = new Rectangle(
            new Vector2(45, 0),
            new Vector2(50, 105)
            );

        public static readonly Rectangle PaperRectangle = new Rectangle(
            new Vector2(103, 5),
            new Vector2(68, 65)
            );

        public static readonly Rectangle PlasticRectangle = new Rectangle(
            new Vector2(101, 80),
            new Vector2(107, 44)
            );


        private static Smart2DGameFramework.Graphics.Sprite _back;
        private static Smart2DGameFramework.Graphics.Text _performance;
        
        static void Main()
        {
            _game = new GameHandler(new Window(
                new Smart2DGameFramework.WindowAndInput.VideoMode(new Vector2(800, 600)),
                "Kacz De Rabbisz"
                ));

            // loading content
            _game.Content.Textures.Add("back", new Smart2DGameFramework.Graphics.Texture("data\\back.png"));
            // ScnGame and ObjRubbish look up "bin" and "rubbish" by key, so loading must finish
            // before the scene is set.
            _game.Content.Textures.Add("bin", new Smart2DGameFramework.Graphics.Texture("data\\bin.png"));
            _game.Content.Textures.Add("rubbish", new Smart2DGameFramework.Graphics.Texture("data\\rubbish.png"));


            _back = new Smart2DGameFramework.Graphics.Sprite(_game.Content.Textures["back"]);
            _performance = new Smart2DGameFramework.Graphics.Text("FPS: n/a UPS: n/a", Smart2DGameFramework.Graphics.Font.Arial);
            _performance.CharacterSize = 12;
            _performance.Color = Smart2DGameFramework.Graphics.Color.Black;

            // The alarm fires after GameSpeed updates, so the readout refreshes at that interval
            // rather than every update.
            var alarm = new Alarm(_game.GameSpeed);
            alarm.Elapsed += (s, e) => //alarm for refresh performance text
            {
                _performance.DisplayedString = "FPS: " + _game.Fps + " UPS: " + _game.Ups;
            };

            _game.ClearingWindow = false; // turning off window clearning
            _game.Updated += (s, e) => //Updated event
            {
                alarm.Update();
            };

            // With clearing off, the full background drawn here overwrites the previous frame.
            _game.Rendering += (s, e) =>
            {
                _back.Render(_game);
            };
            _game.Rendered += (s, e) => //Rendered event
            {
                // The readout is drawn in Rendered so it sits above the scene.
                _performance.Render(_game);
            };

            _game.CurrentScene = new ScnGame(_game);

            _game.Run();
        }
    }

    public class ScnGame : GameScene
    {
        private Sprite _bin;
        private ComponentManager<ObjRubbish> _rubbish;
        private Alarm _newRubbishAlarm;
        private System.Random _random;
        private SpriteBatch _rubbishBatch;
        private Text _pointsText;
        /// <summary>
        /// Points start at 10 and also set the fall speed of new rubbish.
        /// </summary>
        private int _points = 10;
        private int _lives = 25;
        private Alarm _removeRubbishAlarm;
        /// <summary>
        /// Marks that the bonus for the current multiple of 50 has already been paid.
        /// </summary>
        private bool _given;

        public ScnGame(GameHandler game) : base(game)
        {
            _bin = new Sprite(game.Content.Textures["bin"]);
            _bin.Position = new Vector2(48, 550);
            _bin.Origin = new Vector2(_bin.Texture.Size.X/2, _bin.Texture.Size.Y/2);

            _rubbish = new ComponentManager<ObjRubbish>();

            // Spawns every 120 updates at first; each catch lowers this, down to 15.
            _newRubbishAlarm = new Alarm(120);
            _newRubbishAlarm.Elapsed += _newRubbishAlarm_Elapsed;

            _random = new System.Random();
            _rubbishBatch = new SpriteBatch(1000000);

            _pointsText = new Text("Punkty: n/a \nSzanse: n/a", Smart2DGameFramework.Graphics.Font.ArialBlack);
            _pointsText.CharacterSize = 32;
            _pointsText.Color = Smart2DGameFramework.Graphics.Color.LightOrange;
            _pointsText.Origin = new Vector2(_pointsText.AABB.Size.X/2, _pointsText.AABB.Size.Y/2);
            _pointsText.Position = new Vector2(400, 32);

            // Checks for lost rubbish every 10 updates instead of every update.
            _removeRubbishAlarm = new Alarm(10);
            _removeRubbishAlarm.Elapsed += _removeRubbishAlarm_Elapsed;
        }

        private void _removeRubbishAlarm_Elapsed(object sender, System.EventArgs e)
        {
            // Y 700 is below the 600-high window, so only rubbish that has fallen off screen is
            // removed, each costing one life.
            var unrecyclable = _rubbish.FindAll(r => r.Position.Y > 700);

            foreach (var unr in unrecyclable)
            {
                _rubbish.Remove(unr);
                _lives--;
            }
        }

        private void _newRubbishAlarm_Elapsed(object sender, System.EventArgs e)
        {
            // Next(1, 3) yields 1 or 2 pieces.
            var count = _random.Next(1, 3);

            for (int i = 0; i < count; i++)
            {
                // Fall speed uses integer division, e.g. 10 or 11 points gives 5 * 0.1 = 0.5. The
                // type is 0 to 3, X is 0 to 799, and Y is 10 to 119.
                _rubbish.Add(new ObjRubbish(Game,this,new Vector2(0, _points/2 * 0.1f), (ObjRubbish.Type) _random.Next(0, 4),
                    new Vector2(_random.Next(0, 800), _random.Next(10, 120)), GameMath.RandomFloat(_random, -0.75f, 0.75f)));
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            _newRubbishAlarm.Update();
            _rubbish.UpdateComponents();

            foreach (var r in _rubbish)
            {
                // Only rubbish still above Y 500 can be caught.
                if (r.Position.Y < 500)
                {
                    if(SimpleCollision.Check(r.AABB, _bin.AABB))
                    {
                        _points++;

                        _rubbish.Remove(r);

                        // Each catch speeds up spawning by one update, with a floor of 15.
                        if (_newRubbishAlarm.Interval > 15)
                        {
                            _newRubbishAlarm.Interval --;
                        }
                    }
                }
            }

            _removeRubbishAlarm.Update();

            // Reaching a multiple of 50 adds 5 lives once; leaving that value clears the flag for
            // the next one, e.g. 50 gives +5 and 51 resets.
            if (!_given && _points%50 == 0)
            {
                _lives += 5;
                _given = true;
            }
            else if (_points%50 != 0)
            {
                _given = false;
            }
            
            _pointsText.DisplayedString = "Punkty: " + _points + "\nSzanse: " + _lives;

            // Starting from 25 with no bonus, the 26th loss ends the game.
            if (_lives < 0)
            {
                MessageBox.Show("Koniec gry! Twój wynik: " + _points);
                Game.Exit();
            }
        }

        public override void OnRender()
        {
            base.OnRender();

            // The batch is rebuilt every frame from the current rubbish.
            _rubbishBatch.Begin();

            foreach (var rubbish in _rubbish)
            {
                _rubbishBatch.Add(rubbish.Sprite);
            }

            _rubbishBatch.End();
            _rubbishBatch.Render(Game); //rendering sprite batch

            // The bin and text are drawn after the batch, so they appear over the rubbish.
            _bin.Render(Game);
            _pointsText.Render(Game);
        }

        public override void OnMouseMoved(MouseMoveEventArgs e)
        {
            base.OnMouseMoved(e);

            // Only X follows the mouse; the bin's Y stays at 550.
            _bin.Position = new Vector2(e.Position.X,_bin.Position.Y);
        }
    }
}
