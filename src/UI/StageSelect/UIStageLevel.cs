using UnityEngine;

/// <summary>
/// ステージレベルボタンのイベント
/// </summary>
/// <param name="index">Index.</param>
public delegate void ButtonTap(int index);

namespace UI.StageSelect
{
	/// <summary>
	/// ステージセレクト
	/// ステージレベルのボタン
	/// </summary>
	public class UIStageLevel : MonoBehaviour
	{
		/// <summary>
		/// 解放時のステージレベルのスプライト
		/// </summary>
		[SerializeField]
		private UI2DSprite release;

		/// <summary>
		/// 非解放時のステージレベルのスプライト
		/// </summary>
		[SerializeField]
		private UI2DSprite disable;

		/// <summary>
		/// クリアスプライト
		/// </summary>
		[SerializeField]
		private UI2DSprite clear;

		/// <summary>
		/// ステージレベルの数を更新するUILabelオブジェクト
		/// </summary>
		[SerializeField]
		private UILabel number;

		/// <summary>
		/// 追加ステージ名を更新するUILabelオブジェクト
		/// </summary>
		[SerializeField]
		private UILabel selection;

		/// <summary>
		/// ボタンの入力を管理するコライダーオブジェクト
		/// </summary>
		[SerializeField]
		private Collider2D coll;

		/// <summary>
		/// 配列順番
		/// </summary>
		private int index;
		
		/// <summary>
		/// キャッシュオブジェクト
		/// </summary>
		private Transform cache;

		/// <summary>
		/// 外部から割り当てられた処理
		/// </summary>
		public event ButtonTap OnButtonClick;

		/// <summary>
		/// 配列順番
		/// 設定時にステージの数を更新する
		/// </summary>
		public int Index
		{
			get{ return index; }
			set{
				index = value;
				Number = index.ToString();
			}
		}

		/// <summary>
		/// キャッシュトランスフォーム
		/// </summary>
		public Transform Cache
		{
			get{
				if (cache == null) {
					cache = this.transform;
				}
				return cache;
			}
		}

		/// <summary>
		/// 親オブジェクト
		/// </summary>
		public GameObject Parent
		{
			get { return Cache.parent.gameObject; }
		}

		/// <summary>
		/// クリアスプライトの表示管理
		/// </summary>
		public bool IsClear
		{
			get { return clear.enabled; }
			set { clear.enabled = value; }
		}

		/// <summary>
		/// 解除時の情報を設定
		/// </summary>
		/// <param name="isrelease">If set to <c>true</c> release.</param>
		/// <param name="value">Value.</param>
		public void SetRelease(bool isrelease, string value)
		{
			IsRelease = isrelease;
			release.enabled = isrelease;
			disable.enabled = !release.enabled;	
			coll.enabled = isrelease;
			if (isrelease) {
				Selection = value;
			} else {
				Color color = Color.white;
				ColorUtility.TryParseHtmlString("#CEBDB8", out color);
				selection.text = "？？？？？？";
				selection.spacingX = 0;
				selection.spacingY = 0;
				selection.floatSpacingX = 0;
				selection.floatSpacingY = 0;
				selection.color = color;
				number.color = color;
			}
		}

		/// <summary>
		/// ステージを解放してるかどうか
		/// </summary>
		/// <value><c>true</c> if this instance is release; otherwise, <c>false</c>.</value>
		public bool IsRelease { get; private set; }

		/// <summary>
		/// ステージレベルの番号
		/// </summary>
		/// <value>The number.</value>
		public string Number
		{
			get { return number.text; }
			set { number.text = value; }
		}

		/// <summary>
		/// ステージレベルの追加情報
		/// </summary>
		/// <value>The selection.</value>
		public string Selection
		{
			get { return selection.text; }
			set { selection.text = value; }
		}

		/// <summary>
		/// ステージレベルボタンのボタンプレス
		/// </summary>
		public void OnButtonTap()
		{
			if (OnButtonClick != null) {
				OnButtonClick.Invoke(Index);
			}
		}
	}
}
