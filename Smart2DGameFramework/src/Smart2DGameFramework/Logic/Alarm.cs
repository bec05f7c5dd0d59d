using System;

namespace Smart2DGameFramework.Logic
{
    /// <summary>
    /// Counts updates and goes off every Interval of them.
    /// </summary>
    public class Alarm
    {
        private int _interval;
        private int _count;
        private bool _isElapsed;

        public event EventHandler Elapsed;

        public Alarm(int interval) { _interval = interval; }

        public int Interval { get { return _interval; } set { _interval = value; } }

        /// <summary>
        /// True on the update on which the alarm went off.
        /// </summary>
        public bool IsElapsed { get { return _isElapsed; } }

        public void Update()
        {
            _count++;
            _isElapsed = _count >= _interval;
            if (!_isElapsed) return;
            _count = 0;
            if (Elapsed != null) Elapsed(this, EventArgs.Empty);
        }
    }
}
