/*
 * Gathers the Renderer components under this GameObject, inactive ones included, so their material
 * alpha can be set together. Awake fills the list only when it is empty; EditorInit clears it and
 * refills it, skipping duplicates.
 */
namespace GameExtention {

    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 렌더러 데이터.
    /// </summary>
    public class RenderersData : BaseObject {

        /// <summary>
        /// 렌더러.
        /// </summary>
        private List<Renderer> renderers = new List<Renderer>();

        /// <summary>
        /// 렌더러.
        /// </summary>
        public List<Renderer> Renderers {get{return renderers;}}

        /// <summary>
        /// 에디터 초기화.
        /// </summary>
        private void Awake() {
            if(renderers.Count == 0) {
                EditorInit();
            }
        }

        /// <summary>
        /// 에디터 초기화.
        /// </summary>
        public void EditorInit() {
            var data = gameObject.GetComponentsInChildren<Renderer>(true).ToList();
            renderers.Clear();
            for(int i = 0; i < data.Count; i++) {
                if(!renderers.Contains(data[i])) {
                    renderers.Add(data[i]);
                }
            }
        }

        /// <summary>
        /// 알파값을 설정한다.
        /// </summary>
        public void SetMaterialAlpha(float alpha) {
            for(int i = 0; i < renderers.Count; i++) {
                // Reading material gives each renderer its own material instance, so other objects
                // sharing the original material are unaffected. Only alpha changes; RGB is kept.
                Color color = renderers[i].material.color;
                color.a = alpha;
                renderers[i].material.color = color;
            }
        }

    }
    

}
