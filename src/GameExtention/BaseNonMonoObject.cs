/*
 * Serializable plain-class counterpart of BaseObject, for use as a field inside other objects. The
 * GameObject is a serialized field assigned in the inspector or by a subclass, and the Transform
 * is taken from it lazily. All properties and SetTransForm overloads act on that referenced
 * GameObject instead of an owning component.
 */
using UnityEngine;
using System;

namespace GameExtention
{
    [Serializable]
    public abstract class BaseNonMonoObject : IBaseObject
    {
        /// <summary>
        /// Nothing in this class assigns it, so it must be set before any property is used. Without
        /// it, access through CacheGameObject or CacheTransform fails.
        /// </summary>
        [SerializeField]
        protected GameObject _cachegameobj;
        /// <summary>
        /// Not serialized, because it is non-public without SerializeField; it is rebuilt from
        /// _cachegameobj on first use after loading.
        /// </summary>
        protected Transform _cachetransform;

        public GameObject CacheGameObject
        {
            get { return _cachegameobj; }
        }
        public Transform CacheTransform
        {
            get
            {
                if( _cachetransform == null )
                    _cachetransform = _cachegameobj.transform;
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
        /// Parent first, then local values, for the same reason as in BaseObject: the parent
        /// assignment keeps world position, and the following writes are relative to the new
        /// parent.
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
