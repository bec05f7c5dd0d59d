using Smart2DGameFramework.Window;
using System;
using System.Collections.Generic;

namespace Smart2DGameFramework.ScenesAndObjects
{
    /// <summary>
    /// Defines the basic functionality of all scenes.
    /// </summary>
    public abstract class GameScene : GameComponent
    {
        #region Data Members

        /// <summary>
        /// Allows GameComponents to be added and removed at run-time.
        /// </summary>
        private List<GameComponent> _components = new List<GameComponent>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current view being rendered on the screen.
        /// </summary>
        public View CurrentView
        {
            // Each get builds a new View from the window's current one, so changing the returned
            // View has no effect until it is assigned back through the setter.
            get { return new View(Game.Window.BaseWindow.CurrentView); }

            // A null value throws here, since TranslateToSFML is called on it.
            set { Game.Window.BaseWindow.CurrentView = value.TranslateToSFML(); }
        }

        /// <summary>
        /// Gets or sets the list of game components that are in the scene.
        /// </summary>
        protected List<GameComponent> Components
        {
            get { return _components; }

            set { _components = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the GameScene class.
        /// </summary>
        /// <param name="game">The associated GameHandler.</param>
        public GameScene(GameHandler game)
            : base(game)
        {
            //
            // By default we set the current view to the default view.
            //
            Game.Window.BaseWindow.CurrentView = Game.Window.BaseWindow.DefaultView;
        }

        #region Iteration Methods

        /// <summary>
        /// This iterates through all GameComponents and updates it.
        /// </summary>
        public override void Update()
        {
            // A copy of the list is walked, so a component may add or remove components while
            // being updated; the change shows from the next call. Inactive components are
            // skipped, and components run in the order they were added.
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.Update();
                }
            }
        }

        /// <summary>
        /// This iterates through all GameComponents and renders it.
        /// </summary>
        public override void Render()
        {
            // Components render in insertion order, so ones added later draw over earlier ones;
            // inactive components are not drawn.
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.Render();
                }
            }
        }

        #endregion

        #region Used Events

        /// <summary>
        /// This uses the mouse wheel move event.
        /// </summary>
        public override void MouseWheelMoved(object sender, MouseWheelEventArgs e)
        {
            // Every input handler below follows the same rule: the event goes to active components
            // only, in insertion order, with the original sender and args passed unchanged, over a
            // copy of the list as in Update.
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseWheelMoved(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the mouse move event.
        /// </summary>
        public override void MouseMoved(object sender, MouseMoveEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseMoved(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the mouse left event.
        /// </summary>
        public override void MouseLeft(object sender, EventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseLeft(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the mouse entered event.
        /// </summary>
        public override void MouseEntered(object sender, EventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseEntered(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the mouse button released event.
        /// </summary>
        public override void MouseButtonReleased(object sender, MouseButtonEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseButtonReleased(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the mouse button pressed event.
        /// </summary>
        public override void MouseButtonPressed(object sender, MouseButtonEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.MouseButtonPressed(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the key released event.
        /// </summary>
        public override void KeyReleased(object sender, KeyEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.KeyReleased(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the key pressed event.
        /// </summary>
        public override void KeyPressed(object sender, KeyEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.KeyPressed(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the joystick move event.
        /// </summary>
        public override void JoyMoved(object sender, JoyMoveEventArgs e)
        {
            // All active components receive the same JoyMoveEventArgs instance, so a setter called
            // by one component is seen by the ones after it.
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.JoyMoved(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the joystick button released event.
        /// </summary>
        public override void JoyButtonReleased(object sender, JoyButtonEventArgs e)
        {
            // All active components share one args instance, so a change made by one is visible to
            // the next.
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.JoyButtonReleased(sender, e);
                }
            }
        }

        /// <summary>
        /// This uses the joystick button pressed event.
        /// </summary>
        public override void JoyButtonPressed(object sender, JoyButtonEventArgs e)
        {
            foreach (GameComponent gameComponent in _components.ToArray())
            {
                if (gameComponent.Active)
                {
                    gameComponent.JoyButtonPressed(sender, e);
                }
            }
        }

        #endregion

        #region Management Methods

        /// <summary>
        /// Adds the given GameComponent to the game scene.
        /// </summary>
        /// <param name="gameComponent">GameComponent to add.</param>
        public void AddGameComponent(GameComponent gameComponent)
        {
            // Nothing stops the same component from being added twice or null from being added; a
            // duplicate is then updated, drawn and given input twice per call, and a null entry
            // throws when its Active flag is read.
            _components.Add(gameComponent);
        }

        /// <summary>
        /// Deletes the GameComponent (if contained in the list).
        /// </summary>
        /// <param name="gameComponent">GameComponent to delete</param>
        public void DeleteGameComponent(GameComponent gameComponent)
        {
            try
            {
                // List.Remove deletes only the first matching entry and returns false when none is
                // found, so removing an absent component does nothing.
                _components.Remove(gameComponent);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        #endregion
    }
}
