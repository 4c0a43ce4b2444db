/*
 * Forwards time and battery queries to its optional UITime and UIBattery children and refreshes
 * both every frame. If either child is missing, its queries return an empty string or false
 * instead.
 */
using UnityEngine;
using System;

namespace UI
{
    public class UIStatus : MonoBehaviour
    {
        // 時間・バッテリー残量情報
        [SerializeField]
        private UITime uitime;

        [SerializeField]
        private UIBattery uibattery;

        /// <summary>
        /// 現在時刻の所得
        /// </summary>
        /// <returns></returns>
        public string GetTime()
        {
            if (uitime != null)
            {
                return uitime.TimeLabel;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the current time plus the given minutes as a short time string; for example, 90
        /// at 10:00 gives 11:30 in the device's short format.
        /// </summary>
        public string GetAddTime(double minutes)
        {
            if (uitime != null)
            {
                return uitime.GetAddMinutes(minutes);
            }

            return string.Empty;
        }

        /// <summary>
        /// The result comes from UIBattery; it is false when no battery component is set.
        /// </summary>
        public bool GetBatteryLevel(int min, int max)
        {
            if (uibattery != null)
            {
                return uibattery.GetBatteryLevel(min, max);
            }

            return false;
        }

        /// <summary>
        /// Gives the same result as GetAddTime for the same input.
        /// </summary>
        public string GetAddTimeToMinutes(double addminutes)
        {
            if (uitime != null)
            {
                return uitime.GetAddMinutes(addminutes);
            }

            return String.Empty;
        }

        public void StatusUpdate()
        {
            if (uitime != null)
            {
                uitime.TimeUpdate();
            }
            if (uibattery != null)
            {
                uibattery.BatteryUpDate();
            }
        }

        /// <summary>
        /// Refreshes both displays every frame through StatusUpdate.
        /// </summary>
        private void Update()
        {
            StatusUpdate();
        }
    }
}
