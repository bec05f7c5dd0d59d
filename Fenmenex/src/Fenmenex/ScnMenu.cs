/*
 * Main menu scene that shows six entries as a rotating carousel. Only the current entry, its
 * predecessor and its successor are drawn, and indices wrap around the array. A key press or a
 * left-button drag starts a slide in one of two directions. Update then animates the three visible
 * texts for a fixed number of frames and moves _current forward or back; on the next idle frame
 * SetDefault snaps each visible text to its exact slot. Enter either changes the scene, exits, or
 * replaces the bottom hint with a message that Update restores after a timeout.
 */
using Smart2DGameFramework;
using Smart2DGameFramework.Window;
using Smart2DGameFramework.Graphics;
using Smart2DGameFramework.ScenesAndObjects;
using Smart2DGameFramework.Graphics.Particles;

namespace Fenmenex
{
    public class ScnMenu : GameScene
    {
        /// <summary>
        /// The order must match _items, because Return compares these values with _current, which
        /// indexes _texts.
        /// </summary>
        enum MenuItems
        {
            NewGame,
            LoadGame,
            Authors,
            BuyPremium,
            Website,
            Quit
        }
        /// <summary>
        /// Right moves _current back, so the predecessor slides to the centre, and Left moves it
        /// forward. None means idle and is the only state that accepts input.
        /// </summary>
        enum Direction
        {
            None,
            Left,
            Right
        }

        /// <summary>
        /// One label per MenuItems value, in the same order. The constructor loops over
        /// _texts.Length and indexes this array, so the two lengths must agree.
        /// </summary>
        private string[] _items = new string[] { "Nowa gra - Snake", "Wczytaj grę", "  Autorzy  ", "KUP PREMIUM", "Strona  WWW", "  Zakończ  " };
        private Text[] _texts = new Text[6];

        private int _current = 0;
        /// <summary>
        /// The per-frame deltas are divided by this value, but the slide runs while _movingTime
        /// &lt;= 30. That gives 31 animated frames plus one frame that commits the index change.
        /// </summary>
        private int _movingMaxTime = 30;
        private Direction _moving = Direction.None;
        /// <summary>
        /// Set to false on every sliding frame, so the first idle frame calls SetDefault exactly
        /// once. It starts false, so the first Update places the texts away from their off-screen
        /// start.
        /// </summary>
        private bool _noneUpdated = false;
        private int _movingTime = 0;
        /// <summary>
        /// Per-frame deltas. Rounding means their accumulated steps do not land exactly on the
        /// slots, so SetDefault snaps the texts afterwards.
        /// </summary>
        private Vector2 _positionFactor;
        private Vector2 _scaleFactor;
        private Color _colorFactor;



        private string _defaultDownText = "Ruch: Strzałki / WSAD / ruchy myszką z LPM ; Akceptacja: ENTER";
        private Text _downText;
        /// <summary>
        /// Frames a temporary message stays up. The counter goes from 0 to 90, so the default hint
        /// comes back on the 91st counted frame.
        /// </summary>
        private int _otherDownTextMax = 90;
        private int _otherTextTime = 0;
        private bool _otherText = false;

        private ParticleSystem _particleSystem;


        public ScnMenu(GameHandler game) : base(game)
        {
            _downText = new Text(_defaultDownText, Game.Content.Fonts["default"], 24);
            _downText.Position = new Vector2(0, 568);
            // A quarter of the window on each axis, split over _movingMaxTime frames with integer
            // division. In an 800x600 window, (400-200)/30 = 6 and (300-150)/30 = 5, which gives
            // (6, 5) before InverseY.
            _positionFactor = new Vector2(((int)Game.Window.Width/2 - (int)Game.Window.Width/4)/_movingMaxTime, ((int)Game.Window.Height/2 - (int)Game.Window.Height/4)/_movingMaxTime);
            _positionFactor.InverseY();
            // Side slots are 0.3 smaller than the centre (0.7 against 1), and this spreads the
            // difference over the same frame count.
            _scaleFactor = new Vector2(0.3f, 0.3f) / _movingMaxTime;
            // Side slots are 128 alpha darker than the centre. The byte cast of 128/30 gives 4 per
            // frame, so 31 frames change alpha by 124.
            _colorFactor = new Color(0, 0, 0, (byte)(128 / _movingMaxTime));

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i] = new Text(_items[i], Game.Content.Fonts["default"]);
                _texts[i].Style = Text.Styles.Bold;
                _texts[i].Color = Smart2DGameFramework.Graphics.Color.Yellow;
                _texts[i].CharacterSize = 50;
                // Centring the origin on the text bounds makes Position the middle of the text.
                // The slot coordinates in SetDefault are therefore centre points. The texts start
                // off screen until the first idle Update.
                _texts[i].Origin = new Vector2(_texts[i].AABB.Size.X / 2, _texts[i].AABB.Size.Y / 2);
                _texts[i].Rotation = 30;
                _texts[i].Position = new Vector2(-500.0f, -500.0f);
            }

            // The emitter sits at point (0, 0) and draws a white sprite at alpha 64 with its
            // origin at 8,8.
            _particleSystem = new ParticleSystem();
            Sprite particleSprite = new Sprite(Game.Content.Textures["particle"]);
            particleSprite.Color = new Smart2DGameFramework.Graphics.Color(255, 255, 255, 64);
            particleSprite.Origin = new Vector2(8, 8);
            Particle particle = new Particle();
            particle.Graphics = particleSprite;
            particle.MaxLifeTime = 300;
            particle.SpeedIncrement = -0.002f;
            PointEmitter pEmitter = new PointEmitter(particle, 2, 3, 0, 270, 360, 3.5f, 4f);
            pEmitter.Properties.Position = new Vector2(0, 0);
            _particleSystem.AddComponent(pEmitter);
            
        }

        public override void Update()
        {
            base.Update();
            _particleSystem.Update();
            switch (_moving)
            {
                // Left slide: the successor grows and brightens while moving by minus the factor.
                // The centre entry shrinks and fades along the same step, and the predecessor,
                // which is leaving view, fades too. Afterwards the successor becomes current.
                case Direction.Left:
                    _noneUpdated = false;
                    if (_movingTime <= _movingMaxTime)
                    {
                        // Neighbour indices wrap. With _current 0 the predecessor is entry 5, and
                        // with _current 5 the successor is entry 0.
                        if (_current <= 0)
                        {
                            _texts[_texts.Length - 1].Position += _positionFactor;
                            _texts[_texts.Length - 1].Scale -= _scaleFactor;
                            _texts[_texts.Length - 1].Color -= _colorFactor;
                        }
                        else
                        {
                            _texts[_current - 1].Position += _positionFactor;
                            _texts[_current - 1].Scale -= _scaleFactor;
                            _texts[_current - 1].Color -= _colorFactor;
                        }
                        if (_current >= _texts.Length - 1)
                        {
                            _texts[0].Position -= _positionFactor;
                            _texts[0].Scale += _scaleFactor;
                            _texts[0].Color += _colorFactor;
                        }
                        else
                        {
                            _texts[_current + 1].Position -= _positionFactor;
                            _texts[_current + 1].Scale += _scaleFactor;
                            _texts[_current + 1].Color += _colorFactor;
                        }
                        _texts[_current].Position -= _positionFactor;
                        _texts[_current].Scale -= _scaleFactor;
                        _texts[_current].Color -= _colorFactor;
                        _movingTime++;
                    }
                    else
                    {
                        // The commit happens one frame after the last animated step. The entry
                        // that now fills the successor slot was never animated and appears when
                        // SetDefault runs on the next idle frame.
                        _current++;
                        if (_current >= _texts.Length)
                        {
                            _current = 0;
                        }
                        _movingTime = 0;
                        _moving = Direction.None;
                    }
                    break;
                // Mirror of Left. The predecessor grows and brightens while moving by plus the
                // factor, the centre moves the same way while shrinking, and the successor fades.
                // Then _current steps back, wrapping from 0 to the last index.
                case Direction.Right:
                    _noneUpdated = false;
                    if (_movingTime <= _movingMaxTime)
                    {
                        if (_current <= 0)
                        {
                            _texts[_texts.Length - 1].Position += _positionFactor;
                            _texts[_texts.Length - 1].Scale += _scaleFactor;
                            _texts[_texts.Length - 1].Color += _colorFactor;
                        }
                        else
                        {
                            _texts[_current - 1].Position += _positionFactor;
                            _texts[_current - 1].Scale += _scaleFactor;
                            _texts[_current - 1].Color += _colorFactor;
                        }
                        if (_current >= _texts.Length - 1)
                        {
                            _texts[0].Position -= _positionFactor;
                            _texts[0].Scale -= _scaleFactor;
                            _texts[0].Color -= _colorFactor;
                        }
                        else
                        {
                            _texts[_current + 1].Position -= _positionFactor;
                            _texts[_current + 1].Scale -= _scaleFactor;
                            _texts[_current + 1].Color -= _colorFactor;
                        }
                        _texts[_current].Position += _positionFactor;
                        _texts[_current].Scale -= _scaleFactor;
                        _texts[_current].Color -= _colorFactor;
                        _movingTime++;
                    }
                    else
                    {
                        _current--;
                        if (_current < 0)
                        {
                            _current = _texts.Length - 1;
                        }
                        _movingTime = 0;
                        _moving = Direction.None;
                    }
                    break;
                case Direction.None:
                    // Runs once per idle period. It clears the drift left by the rounded steps and
                    // places the newly visible neighbour.
                    if (_noneUpdated == false)
                    {
                        SetDefault();
                        _noneUpdated = true;
                    }
                    break;
            }
            // Counts frames while a temporary message is showing, then restores the default hint
            // and clears the flag.
            if (_otherText)
            {
                if (_otherTextTime >= _otherDownTextMax)
                {
                    _downText.DisplayedString = _defaultDownText;
                    _otherTextTime = 0;
                    _otherText = false;
                }
                else
                {
                    _otherTextTime++;
                }
            }
        }

        public override void Render()
        {
            base.Render();
            _particleSystem.Render(Game);

            // The centre is drawn last so it overlaps the side entries. Particles go underneath
            // everything and the hint goes on top.
            if (_current <= 0)
            {
                _texts[_texts.Length - 1].Render(Game);
            }
            else
            {
                _texts[_current - 1].Render(Game);
            }

            if(_current >= _texts.Length - 1)
            {
                _texts[0].Render(Game);
            }
            else
            {
                _texts[_current + 1].Render(Game);
            }

            _texts[_current].Render(Game);
            _downText.Render(Game);
        }

        public override void KeyPressed(object sender, KeyEventArgs e)
        {
            base.KeyPressed(sender, e);
            // Input is ignored while a slide runs, so each slide finishes before the next one can
            // start.
            if (_moving == Direction.None)
            {
                switch (e.Code)
                {
                    case KeyCode.d:
                    case KeyCode.Right:
                    case KeyCode.w:
                    case KeyCode.Up:
                        // SetDefault snaps the visible three first, so the slide starts from exact
                        // slots.
                        _moving = Direction.Right;
                        SetDefault();
                        break;
                    case KeyCode.a:
                    case KeyCode.Left:
                    case KeyCode.s:
                    case KeyCode.Down:
                        _moving = Direction.Left;
                        SetDefault();
                        break;
                    case KeyCode.Return:
                        // Only NewGame and Quit leave the menu. The others show a temporary
                        // message at the bottom, for the full time again if one is showing.
                        _otherTextTime = 0;
                        switch (_current)
                        {
                            case (int)MenuItems.NewGame:
                                Game.CurrentScene = new ScnGame(Game);
                                break;
                            case (int)MenuItems.LoadGame:
                                _otherText = true;
                                _downText.DisplayedString = "Nie znaleziono zapisu gry ponieważ tej gry nie da się zapisać";
                                break;
                            case (int)MenuItems.Authors:
                                _otherText = true;
                                _downText.DisplayedString = "Autorzy: Jan Kowalczyk, Piotr Nowicki (biblioteka SFML)";
                                break;
                            case (int)MenuItems.BuyPremium:
                                _otherText = true;
                                _downText.DisplayedString = "Wkrótce :)        (a tak naprawdę to nie)";
                                break;
                            case (int)MenuItems.Website:
                                _otherText = true;
                                _downText.DisplayedString = "http://www.gmclan.org/";
                                break;
                            case (int)MenuItems.Quit:
                                Game.Exit();
                                break;
                        }
                        
                        break;
                }
            }
        }

        /// <summary>
        /// Last left-button press point, compared with the release point to read the drag
        /// direction.
        /// </summary>
        private Vector2 _pressedOn = new Vector2(0, 0);

        public override void MouseButtonPressed(object sender, MouseButtonEventArgs e)
        {
            base.MouseButtonPressed(sender, e);
            if (e.Button == MouseButton.Left)
            {
                _pressedOn = e.Position;
            }
        }

        public override void MouseButtonReleased(object sender, MouseButtonEventArgs e)
        {
            base.MouseButtonReleased(sender, e);
            // As with the keys, a drag is ignored while a slide is running.
            if (e.Button == MouseButton.Left && _moving == Direction.None)
            {
                // The first test wins, so a drag right and down counts as Right. A release exactly
                // at the press point matches neither test and starts nothing.
                if(e.Position.X > _pressedOn.X || e.Position.Y < _pressedOn.Y) {
                    _moving = Direction.Right;
                    SetDefault();
                }
                else if(e.Position.X < _pressedOn.X || e.Position.Y > _pressedOn.Y) {
                    _moving = Direction.Left;
                    SetDefault();
                }
            }
        }

        private void SetDefault()
        {
            // Predecessor slot: a quarter of the width across and three quarters of the height
            // down, e.g. (200, 450) in an 800x600 window. The successor slot mirrors it at (600,
            // 150).
            Vector2 leftPos = new Vector2((int)Game.Window.Width / 4, (int)Game.Window.Height / 4 * 3);
            Vector2 leftScale = new Vector2(0.7f, 0.7f);
            Smart2DGameFramework.Graphics.Color leftColor = Smart2DGameFramework.Graphics.Color.Yellow - new Smart2DGameFramework.Graphics.Color(0, 0, 0, 128);
            if (_current <= 0)
            {
                _texts[_texts.Length - 1].Position = leftPos;
                _texts[_texts.Length - 1].Scale = leftScale;
                _texts[_texts.Length - 1].Color = leftColor;
            }
            else
            {
                _texts[_current - 1].Position = leftPos;
                _texts[_current - 1].Scale = leftScale;
                _texts[_current - 1].Color = leftColor;
            }

            Vector2 rightPos = new Vector2((int)Game.Window.Width / 4 * 3, (int)Game.Window.Height / 4);
            Vector2 rightScale = new Vector2(0.7f, 0.7f);
            Smart2DGameFramework.Graphics.Color rightColor = Smart2DGameFramework.Graphics.Color.Yellow - new Smart2DGameFramework.Graphics.Color(0, 0, 0, 128);
            if (_current >= _texts.Length - 1)
            {
                _texts[0].Position = rightPos;
                _texts[0].Scale = rightScale;
                _texts[0].Color = rightColor;
            }
            else
            {
                _texts[_current + 1].Position = rightPos;
                _texts[_current + 1].Scale = rightScale;
                _texts[_current + 1].Color = rightColor;
            }

            // Centre slot at full scale and full yellow, e.g. (400, 300) in an 800x600 window.
            _texts[_current].Position = new Vector2((int)Game.Window.Width / 2, (int)Game.Window.Height / 2);
            _texts[_current].Scale = Vector2.One;
            _texts[_current].Color = Smart2DGameFramework.Graphics.Color.Yellow;
        }
    }
}
