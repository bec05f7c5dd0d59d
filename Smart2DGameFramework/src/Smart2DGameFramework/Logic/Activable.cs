using System;

namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// Provides general "Active" property with changed event.
    /// </summary>
    public abstract class Activable
    {
        #region Private vars

        /// <summary>
        /// Objects start active, so a handler attached later sees no change event for the initial
        /// state.
        /// </summary>
        private bool _active = true;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when Active state is changed.
        /// </summary>
        public event EventHandler ActiveStateChanged = null;

        #endregion

        #region Properties

        /// <summary>
        /// Specifies if this activable action is active.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                // The event fires on every assignment, even when the new value equals the current
                // one, so handlers must tolerate repeated notifications.
                OnActiveStateChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Is called, when Active property is changed.
        /// </summary>
        protected virtual void OnActiveStateChanged()
        {
            // Copying the delegate to a local before the null check would avoid a race with
            // unsubscription on another thread.
            if(ActiveStateChanged != null)
                ActiveStateChanged(this, EventArgs.Empty);
        }

        #endregion
    }
}
