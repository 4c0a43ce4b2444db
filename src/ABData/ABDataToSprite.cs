/*
 * Holds the sprite name that ABDataManager loads and receives the loaded sprite into a
 * SpriteRenderer, a UI2DSprite or both. Each of the two targets is optional.
 */
using UnityEngine;

namespace ABData
{
    public class ABDataToSprite : MonoBehaviour
    {

        /// <summary>
        /// When both targets are set, the getter reads only the renderer, while the setter writes
        /// to both.
        /// </summary>
        public SpriteRenderer render;

        public UI2DSprite ui2d;
        [SerializeField]
        private string parentpath;

        [SerializeField]
        private string spritename;
        
        [SerializeField]
        private string imgpath;


        public string GetImgPath
        {
            get => this.imgpath;
        }

        public string ParentPath
        {
            get => this.parentpath;
        }


        /// <summary>
        /// Returns null when neither target is assigned.
        /// </summary>
        public Sprite GetSprite
        {
            get
            {
                if(this.render != null) return this.render.sprite;
                if(this.ui2d != null) return this.ui2d.sprite2D;

                return null;
            }
            set
            {
                if(this.render != null) this.render.sprite = value;
                if(this.ui2d != null) this.ui2d.sprite2D = value;
            }
        }


        public string SpriteName
        {
            // A null or empty name becomes "Dummy", and that becomes the asset name ABDataManager
            // asks for.
            get => string.IsNullOrEmpty(this.spritename) ? "Dummy" : this.spritename;
        }


        public string FileName
        {
            get => PublicMethod.StringBuild(this.SpriteName, ".png");

        }

        public void Set(Sprite sprite)
        {
            // Does nothing when no target is assigned, so a loaded sprite is simply dropped.
            if(this.render != null || this.ui2d != null)
            {
                this.GetSprite = sprite;
            }
        }

    }    
}
