namespace GameExtention {
    using System;

    /// <summary>
    /// 에디터 확장자
    /// </summary>
    [Serializable]
    public class EditorExtention {

        /// <summary>
        /// 펼치기 여부.
        /// </summary>
        public bool isfoldout = false;

        /// <summary>
        /// 삭제 여부.
        /// </summary>
        public bool isdelete = false;

        /// <summary>
        /// 검색 여부.
        /// </summary>
        public bool issearch = false;

    }

}
