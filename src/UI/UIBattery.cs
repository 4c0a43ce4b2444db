/*
 * Reads the device battery level through a static call on an Android Java class and shows it as a
 * number label and a colored fill sprite. BatteryUpDate is meant to be called every frame by its
 * owner; it adds up Time.deltaTime, queries the device only once per 180 seconds, and redraws the
 * UI only when the level has changed.
 */
using UnityEngine;
using GameExtention;

namespace UI
{
    /// <summary>
    /// battery管理クラス
    /// </summary>
    public class UIBattery : MonoBehaviour
    {
        [SerializeField] UILabel batterylabel;
        [SerializeField] UI2DSprite batterylevel;
        /// <summary>
        /// Default value the display falls back to when no Java object is present; each poll
        /// overwrites it.
        /// </summary>
        [SerializeField, MyRange(0, 100)] int level = 100;
        float elapsedtime;
        AndroidJavaObject androidJavaObject;
        /// <summary>
        /// Last level drawn, compared against level so the label and sprite are only touched on a
        /// change.
        /// </summary>
        BatteryInfo batteriinfo;

        struct BatteryInfo
        {
            public int level;
            public string status;
        }

        void Awake()
        {
            // Starting at the 180-second threshold makes the very first BatteryUpDate call poll at
            // once instead of waiting three minutes.
            elapsedtime = 180;
            batteriinfo = new BatteryInfo();
            // Zero here means a first reading of 1 to 100 always counts as a change and gets
            // drawn.
            batteriinfo.level = 0;
            batteriinfo.status = string.Empty;

            androidJavaObject = new AndroidJavaObject("jp.dorlero.androidextension.lib.AndroidExtension");
        }

        public void BatteryUpDate()
        {
            elapsedtime += Time.deltaTime;
            if (elapsedtime < 180)
                return;
            elapsedtime = 0;

            // AOSロジック
            if (androidJavaObject != null)
            {
                // バッテリーレベル取得
                level = androidJavaObject.CallStatic<int>("GetBatteryLevel");
            }

            // レベール値更新
            if (batteriinfo.level != level)
            {
                // The color bands below read this cached value, so it has to be stored before
                // GetBatteryLevel is called.
                batteriinfo.level = level;

                if (batterylabel != null)
                    batterylabel.text = batteriinfo.level.ToString();

                // 色の設定
                if (GetBatteryLevel(50))
                    batterylevel.color = Color.green;
                else if (GetBatteryLevel(30,50))
                    batterylevel.color = Color.yellow;
                else
                    batterylevel.color = Color.red;

                // Fill is the level as a fraction: 42 gives 0.42, and the same 42 falls in the 30
                // to 50 band above, so it turns yellow; 50 and up is green and below 30 is red.
                batterylevel.fillAmount = batteriinfo.level / 100f;
            }
        }

        /// <summary>
        /// レベルチェック
        /// </summary>
        /// <param name="min">下限</param>
        /// <returns></returns>
        public bool GetBatteryLevel(int min)
        {
            return GetBatteryLevel(min, -1);
        }

        public bool GetBatteryLevel(int min, int max)
        {
            // A max of -1 means no upper bound; otherwise the range is half-open, so (30, 50)
            // accepts 30 to 49 and rejects 50.
            if (max == -1)
                return batteriinfo.level >= min;
            else
                return batteriinfo.level < max && (batteriinfo.level >= min);
        }

        void OnDestroy()
        {
            androidJavaObject.Dispose();
            androidJavaObject = null;
        }
    }
}
