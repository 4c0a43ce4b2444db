/*
 * Keeps a label showing the local time in the current culture's short time format, and formats the
 * time plus a number of minutes the same way.
 */
using System;
using UnityEngine;

namespace UI
{
    public class UITime : MonoBehaviour
    {
        [SerializeField]
        private UILabel timelabel;

        #region property

        public string GetNowTimeToString { get { return GetNowTime.ToShortTimeString(); } }

        /// <summary>
        /// Read from the device's local clock on each access.
        /// </summary>
        public DateTime GetNowTime { get { return DateTime.Now; } }

        public string TimeLabel
        {
            get
            {
                // A missing label reads as empty and ignores writes.
                return timelabel == null ? string.Empty : timelabel.text;
            }

            set
            {
                if (timelabel != null)
                {
                    timelabel.text = value;
                }
            }
        }

        #endregion

        #region public method

        #region timeupdate

        public void TimeUpdate()
        {
            // The label is written only when the text has changed, so per-frame calls rarely touch
            // it.
            if (TimeLabel != GetNowTimeToString)
                TimeLabel = GetNowTimeToString;
        }

        #endregion

        public string GetAddMinutes(double addminutes)
        {
            // Negative minutes go back in time; for example, -15 at 12:00 gives 11:45.
            return GetNowTime.AddMinutes(addminutes).ToShortTimeString();
        }
        #endregion
    }
}
