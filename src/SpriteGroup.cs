using UnityEngine;
using System.Collections.Generic;
using UI;

/// <summary>
/// スプライトグループの操作
/// </summary>
[ExecuteInEditMode]
public class SpriteGroup : MonoBehaviour
{
	/// <summary>
	/// 変化タイプ
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// スプライトの色を変える
		/// </summary>
		Color,
		
		/// <summary>
		/// スプライトの透明度を変える
		/// </summary>
		Alpha,
	}

	/// <summary>
	/// 変更するタイプ
	/// </summary>
	[SerializeField]
	private Type animatype;

	/// <summary>
	/// 透明度が変更する通知
	/// </summary>
	[SerializeField]
	private StageExtension.ChangeAlpha OnChangeAlpha;

	/// <summary>
	/// カラーが変更する通知
	/// </summary>
	[SerializeField]
	private StageExtension.ChangeColor OnChangeColor;

	/// <summary>
	/// スプライトグループの色
	/// </summary>
	[SerializeField]
	private Color color = Color.white;

	/// <summary>
	/// スプライトグループの透明度
	/// </summary>
	[SerializeField]
	private float alpha = 1.0f;
	
	/// <summary>
	/// スプライトのオブジェクトのリスト
	/// </summary>
	[SerializeField]
	private List<SpriteRenderer> groups = new List<SpriteRenderer>();

	/// <summary>
	/// 毎フレームごとに呼ばれる更新処理
	/// </summary>
	private void LateUpdate()
	{
		//変化タイプごとに処理を決める
		if (animatype == Type.Alpha) {
			SetSpriteGroupAlpha (alpha);
			if(OnChangeAlpha != null && OnChangeAlpha.GetPersistentEventCount() > 0) {
				OnChangeAlpha.Invoke(alpha);
			}
		} else if (animatype == Type.Color) {
			SetSpriteGroupColor (color);
			if(OnChangeColor != null && OnChangeColor.GetPersistentEventCount() > 0) {
				OnChangeColor.Invoke(color);
			}
		}
	}

	/// <summary>
	/// スプライト群の色を変更する
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetSpriteGroupColor(Color value)
	{
		for (int a = 0; a < groups.Count; ++a) {
			if (groups [a] != null) {
				groups[a].color = value;
			}
		}
	}
	
	/// <summary>
	/// スプライト群の透明度を指定
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetSpriteGroupAlpha(float value)
	{
		for (int a = 0; a < groups.Count; ++a) {
			if (groups [a] != null) {
				groups [a].SetColor (value);
			}
		}
	}
}
