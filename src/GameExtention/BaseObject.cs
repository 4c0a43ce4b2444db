/*
 * Abstract component base that lazily caches its GameObject and Transform and exposes activity,
 * parent, name, position, scale and rotation through those caches. The SetTransForm overloads
 * supply scale one and identity rotation, and all end in the four-argument version. Subclasses can
 * override that version to hook every placement.
 */
using UnityEngine;

namespace GameExtention
{
    public abstract class BaseObject : MonoBehaviour, IBaseObject
    {
        /// <summary>
        /// Filled on first access through CacheGameObject and CacheTransform. Subclasses reading
        /// these fields directly may find them null before that.
        /// </summary>
        protected GameObject _cachegameobj;
        protected Transform _cachetransform;

        public GameObject CacheGameObject
        {
            get
            {
                // Stored once, so later calls skip the engine's gameObject property.
                if( _cachegameobj == null )
                    _cachegameobj = gameObject;
                return _cachegameobj;
            }
        }
        public Transform CacheTransform
        {
            get
            {
                if( _cachetransform == null )
                    _cachetransform = transform;
                return _cachetransform;
            }
        }
        public bool IsActive
        {
            get { return CacheGameObject.activeSelf; }
            set { CacheGameObject.SetActive( value ); }
        }
        public Transform Parent
        {
            get { return CacheTransform.parent; }
            set { CacheTransform.parent = value; }
        }
        public Vector3 Position
        {
            get { return CacheTransform.position; }
            set { CacheTransform.position = value; }
        }
        public Vector3 LocalPosition
        {
            get { return CacheTransform.localPosition; }
            set { CacheTransform.localPosition = value; }
        }
        public Vector3 LocalScale
        {
            get { return CacheTransform.localScale; }
            set { CacheTransform.localScale = value; }
        }
        public Quaternion LocalRotation
        {
            get { return CacheTransform.localRotation; }
            set { CacheTransform.localRotation = value; }
        }
        public string Name
        {
            get { return CacheGameObject.name; }
            set { CacheGameObject.name = value; }
        }

        public virtual void SetTransForm( Transform parent, Vector3 localpos )
        {
            SetTransForm( parent, localpos, Vector3.one, Quaternion.identity );
        }
        public virtual void SetTransForm( Transform parent, Vector3 localpos, Vector3 scale )
        {
            SetTransForm( parent, localpos, scale, Quaternion.identity );
        }
        public virtual void SetTransForm( Transform parent, Vector3 localpos, Quaternion rotation )
        {
            SetTransForm( parent, localpos, Vector3.one, rotation );
        }
        /// <summary>
        /// Parent is set first because assigning Transform.parent keeps the world position. The
        /// local position, scale and rotation written next are then relative to the new parent. A
        /// null parent places the object at the scene root.
        /// </summary>
        public virtual void SetTransForm( Transform parent, Vector3 localpos, Vector3 scale, Quaternion rotation )
        {
            Parent = parent;
            LocalPosition = localpos;
            LocalScale = scale;
            LocalRotation = rotation;
        }
    }
}
