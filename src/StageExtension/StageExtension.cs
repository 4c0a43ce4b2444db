/*
 * Shared types for stage scripts. Most are empty serializable subclasses of ReorderableArray, so
 * Unity can serialize each list and the Reorderable attribute can draw it. ChangeAlpha and
 * ChangeColor do the same for UnityEvents that carry a float or a Color. BaseQuestion and its
 * generic form keep the game manager, plus the bg object, up screen and item managers it exposes,
 * once Init has run, for subclasses to use. ObjBase wraps a GameObject's active state.
 */
using UnityEngine;
using Malee;
using EscapeSystem;

namespace StageExtension
{
    // 配列のデータが最初から一つ追加されているのが気になるからListにしたけど、MonoBehaviourがSerializeされない
    [System.Serializable]
    public class GameObjectList : ReorderableArray<GameObject>
    {
    }
    [System.Serializable]
    public class TransformList : ReorderableArray<Transform>
    {
    }
    [System.Serializable]
    public class BgObjEventList : ReorderableArray<BgObjEvent>
    {
    }
    /// <summary>
    /// Wraps one BgObjEventList so that BgObjEventMultiList can hold a list of lists. A missing
    /// inner list acts as empty: Count is 0 and the indexer returns null.
    /// </summary>
    [System.Serializable]
    public class BgObjEventSubList
    {
        [SerializeField, Reorderable]
        private BgObjEventList list;
        public BgObjEvent this[int index]
        {
            get
            {
                if (list == null) return null;
                return list[index];
            }
        }

        public int Count
        {
            get
            {
                return (list != null) ? list.Count : 0;
            }
        }
    }
    [System.Serializable]
    public class BgObjEventMultiList : ReorderableArray<BgObjEventSubList>
    {
    }
    [System.Serializable]
    public class UpObjEventList : ReorderableArray<UpObjEvent>
    {
    }
    [System.Serializable]
    public class TweenObjectList : ReorderableArray<TweenExtension.TweenObject>
    {
    }
    [System.Serializable]
    public class SpriteList : ReorderableArray<Sprite>
    {
    }
    [System.Serializable]
    public class SpriteRenderList : ReorderableArray<SpriteRenderer>
    {
    }
    [System.Serializable]
    public class Collider2DList : ReorderableArray<Collider2D>
    {
    }
    [System.Serializable]
    public class ButtonSpriteList : ReorderableArray<ButtonSprite>
    {
    }
    [System.Serializable]
    public class ButtonTextMeshList : ReorderableArray<ButtonTextMesh>
    {
    }
    [System.Serializable]
    public class ColorList : ReorderableArray<Color>
    {
    }
    [System.Serializable]
    public class AnimatorList : ReorderableArray<Animator>
    {
    }
    [System.Serializable]
    public class StringList : ReorderableArray<string>
    {
    }
    [System.Serializable]
    public class IntList : ReorderableArray<int>
    {
    }
    [System.Serializable]
    public class FloatList : ReorderableArray<float>
    {
    }
    [System.Serializable]
    internal class ChangeAlpha : UnityEngine.Events.UnityEvent<float>
    {
    }
    [System.Serializable]
    internal class ChangeColor : UnityEngine.Events.UnityEvent<Color>
    {
    }

    public class BgGimmickBase : BaseQuestion
    {
        /// <summary>
        /// Only forwards to BaseQuestion.Init.
        /// </summary>
        public virtual void Init(BaseGameManager _manager) { base.Init(_manager); }
    }

    /// <summary>
    /// Generic form of BaseQuestion for subclasses that need a specific manager type T. Unlike
    /// BaseQuestion, it does not implement IStageObject.
    /// </summary>
    public class BaseQuestion<T> : MonoBehaviour where T : BaseGameManager
    {
        protected T manager;
        protected BgObjManager GetBgObj;
        protected UpScreenManager GetUpScreen;
        protected ItemManager GetItem;

        public virtual void Init(T _manager)
        {
            manager = _manager;
            GetBgObj = manager.GetBgObj;
            GetUpScreen = manager.GetUpScreen;
            GetItem = manager.GetItem;
        }

        public virtual void StageActiveChange() { }
        public virtual void Continue() { }
    }

    public class BaseQuestion : MonoBehaviour, IStageObject
    {
        protected BaseGameManager manager;
        protected BgObjManager GetBgObj;
        protected UpScreenManager GetUpScreen;
        protected ItemManager GetItem;

        /// <summary>
        /// Init must run before subclasses use GetBgObj, GetUpScreen or GetItem. It copies these
        /// references once, so if the manager later replaces one, this class still holds the old
        /// one.
        /// </summary>
        public virtual void Init(BaseGameManager _manager)
        {
            manager = _manager;
            GetBgObj = manager.GetBgObj;
            GetUpScreen = manager.GetUpScreen;
            GetItem = manager.GetItem;
        }

        public virtual void StageActiveChange() { }
        public virtual void Continue() { }
    }

    [System.Serializable]
    public class ObjBase
    {
        public GameObject body;

        /// <summary>
        /// Reads activeSelf, the object's own flag, not whether it is active in the hierarchy.
        /// </summary>
        public bool IsActive
        {
            get { return body.activeSelf; }
            set { body.SetActive(value); }
        }
    }
}
