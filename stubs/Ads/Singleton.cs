// Stand-in for the ad plugin's singleton base: Instance is the one T in the loaded scenes.
using UnityEngine;

namespace AdExtension
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = (T)FindObjectOfType(typeof(T));
                return instance;
            }
        }
    }
}
