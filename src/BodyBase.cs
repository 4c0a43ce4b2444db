using UnityEngine;

/// <summary>
/// ボーディ
/// </summary>
public class BodyBase : MonoBehaviour
{
    [SerializeField]
    protected GameObject body;
    /// <summary>
    /// アクティブ　プロパティ
    /// </summary>
    public virtual bool IsActive { get { return body.activeSelf; } set { body.SetActive(value); } }
}
