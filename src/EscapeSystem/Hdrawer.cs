/// <summary>
/// ヒエラルキーでイベントコンポネントを表示してわかりやすくする
/// </summary>
namespace EscapeSystem
{
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;

    /// <summary>
    /// カスタムエディター処理
    /// </summary>
    [CustomEditor(typeof(CommonMethod))]
    public class CommonMethodCustomEditor : Editor
    {
        public override void OnInspectorGUI()
        {
            serializedObject.Update();
            for (int i = 0; i < ((CommonMethod)target).editoroptions.Count; i++)
            {
                EditorGUILayout.LabelField(((CommonMethod)target).editoroptions[i].ClassName);
                for (int j = 0; j < ((CommonMethod)target).editoroptions[i].basebgmethod.GetEventTags.Count; j++)
                {
                    EditorGUILayout.TextField(((CommonMethod)target).editoroptions[i].basebgmethod.GetEventTags[j].tag);
                }
                EditorGUILayout.Space();
            }
        }
    }


    [InitializeOnLoad]
    public class Hdrawer
    {
        /// <summary>
        /// コンストラタ スタート時に処理を最優先に行う命令
        /// </summary>
        static Hdrawer()
        {
            //ヒエラルキーに追加表示を設定する
            EditorApplication.hierarchyWindowItemOnGUI += delegate (int instanceID, Rect selectionRect)
              {
                  GameObject go = EditorUtility.InstanceIDToObject(instanceID) as GameObject; 
                  if (go != null)
                  {
                      CommonMethod method = go.GetComponent<CommonMethod>();
                      if (method != null)
                      {
                          method.EditorInit();
                      }
                  }
              };
        }
    }


#endif
}
