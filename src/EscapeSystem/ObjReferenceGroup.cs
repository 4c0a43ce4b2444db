/*
 * Keeps the game manager handed to Init. GetInstance returns the component of type T on this same
 * GameObject, or null when none is attached.
 */
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;
using EscapeSystem.ObjReference;

namespace EscapeSystem
{
    public class ObjReferenceGroup : MonoBehaviour
    {
        private BaseGameManager manager;
        private List<IReference> objs = new List<IReference>();
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
        }

        public T GetInstance<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }
}
