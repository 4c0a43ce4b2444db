/*
 * Marks a stage background object and caches its GameObject and Transform lazily on first access.
 * Name reads through the cached Transform. The parentcheck flag is public but hidden in the
 * Inspector.
 */
using UnityEngine;

/// <summary>
/// ステージ背景
/// </summary>
namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/Other/StageBackground")]
    public class StageBackground : MonoBehaviour
    {
        [HideInInspector]
        public bool parentcheck;

        /// <summary>
        /// オブジェクトキャッシュ
        /// </summary>
        private GameObject _cachegameobject;
        public GameObject CacheGameObject{
            get{
                if (_cachegameobject == null)
                {
                    _cachegameobject = gameObject;
                }
                return _cachegameobject;
            }
        }

        /// <summary>
        /// コンポーネントキャッシュ
        /// </summary>
        private Transform _cachetransform;
        public Transform CacheTransform
        {
            get
            {
                if (_cachetransform == null)
                {
                    _cachetransform = transform;
                }
                return _cachetransform;
            }
        }

        public string Name
        {
            // A Transform's name is the name of its GameObject.
            get { return CacheTransform.name; }
        }
    }
}
