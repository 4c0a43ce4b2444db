using UnityEngine;

/// <summary>
/// NGUIの2つのテキストオブジェクトを同期させる
/// </summary>
public class UILabelCopy : MonoBehaviour 
{
	/// <summary>
	/// NGUIのUILabelオブジェクト
	/// </summary>
	[SerializeField]
	UILabel label;

	/// <summary>
	/// 参照するUILabelオブジェクト
	/// </summary>
	[SerializeField]
	UILabel copybase;

	/// <summary>
	/// 一度だけ同期させて終了するか
	/// </summary>
	[SerializeField]
	private bool runonce = true;

	/// <summary>
	/// 同期処理
	/// </summary>
	private void Update()
	{
		//オブジェクトが空でないかどうか
		if (label != null && copybase != null) {
			//値が違う場合に処理
			if (label.text != copybase.text) {
				label.text = copybase.text;

				//一度だけが設定されていたら、無効にする
				if (runonce) {
					this.enabled = false;
				}
			}
		}
	}
}
