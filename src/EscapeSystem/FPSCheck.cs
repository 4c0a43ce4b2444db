/*
 * Counts frames and, once at least half a second of real time has passed, writes frames per
 * elapsed second to the label, then restarts the count. Real time is not affected by
 * Time.timeScale.
 */
namespace EscapeSystem {

    using UnityEngine;

    public class FPSCheck : MonoBehaviour {
    
        [SerializeField] private UILabel label;
        private int framecount;
        private float prevtime;

        private void Start() {
            framecount = 0 ;
            prevtime = 0;
        }

        private void Update() {
            //This method is called before any object is rendered on the screen every frame
            framecount ++;
            float timespan = Time.realtimeSinceStartup - prevtime;
            if(timespan>=0.5F)
            {            
                // Example: 30 frames over 0.5 s gives 60, shown as "60.00".
                label.text = GetFPS(timespan).ToString(".00");
                framecount = 0;
                prevtime=Time.realtimeSinceStartup;
            }
        }

        public float GetFPS(float time) {
            return framecount / time;
        }
    }

}
