using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TrayIcon
{
    /// <summary>
    /// Cycles a tray icon through .ico frames on a timer; frames that fail to load are skipped.
    /// </summary>
    public class IconAnimation
    {
        private readonly NotifyIcon _notifyIcon;
        private readonly Icon _defaultIcon;
        private readonly List<Icon> _frames = new List<Icon>();
        private readonly Timer _timer = new Timer { Interval = 150 };
        private int _frame;

        public IconAnimation(NotifyIcon notifyIcon, Icon defaultIcon, IEnumerable<string> paths)
        {
            _notifyIcon = notifyIcon;
            _defaultIcon = defaultIcon;
            foreach (string path in paths)
            {
                try
                {
                    _frames.Add(new Icon(path));
                }
                catch (Exception)
                {
                    // A missing or unreadable frame is left out.
                }
            }
            _timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Starts from the first frame; without frames the icon stays as it is.
        /// </summary>
        public void StartAnimation()
        {
            if (_frames.Count == 0)
                return;
            _frame = 0;
            _timer.Start();
        }

        /// <summary>
        /// Stops the timer and puts the default icon back, if this animation was running.
        /// </summary>
        public void StopAnimation()
        {
            if (!_timer.Enabled)
                return;
            _timer.Stop();
            _notifyIcon.Icon = _defaultIcon;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _notifyIcon.Icon = _frames[_frame];
            _frame = (_frame + 1) % _frames.Count;
        }
    }
}
