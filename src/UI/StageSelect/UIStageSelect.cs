/*
 * Builds the NGUI stage select screen. Start plays the music, covers the screen, and builds one
 * level button per entry in labels. The first button is the base object; the others are copies
 * added under its parent grid, one per frame. Each button gets its index, release state, label and
 * clear state from PlayerPrefs. Taps come back through UIStageLevel.OnButtonClick into
 * OnButtonTap. OnButtonTap turns the number into a scene name and falls back to "Home" when
 * SceneMerge.IsStage rejects it. OnHome and OnButtonTap both end in IOnButton, which sets istap
 * and starts a locked fade transition.
 */
using UnityEngine;
using System.Collections;
using Malee;

namespace UI.StageSelect
{
	/// <summary>
	/// ステージレベルリスト
	/// </summary>
	[System.Serializable]
	public class UIStageLevelList : ReorderableArray<UIStageLevel> {}

	/// <summary>
	/// ステージセレクトシーン制御
	/// </summary>
	public class UIStageSelect : MonoBehaviour 
	{
		/// <summary>
		/// タップしてるか
		/// </summary>
		private bool istap = false;

		/// <summary>
		/// ステージレベルのベースになるオブジェクト
		/// </summary>
		[SerializeField]
		private UIStageLevel baselevel;


		/// <summary>
		/// 追加ステージの名称の配列
		/// </summary>
		[SerializeField]
		[Reorderable]
		private StageExtension.StringList labels;

		/// <summary>
		/// Runs before Init reads the release keys, so stage 1 is unlocked on first launch; an
		/// existing value is kept.
		/// </summary>
		private void Awake()
		{
			//ベースになるセーブデータを作ります
			//Stage1の表示をデフォルトにするためですよ
			if (!PlayerPrefs.HasKey("stage1_release")) {
				PlayerPrefs.SetInt ("stage1_release", 1);
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private IEnumerator Start()
		{
			//ステージセレクトの音楽を再生
			AudioController.PlayMusic ("op_end");

			//暗転用の背景を表示
			if (!CameraFade.IsActive) {
				// The screen stays covered while the buttons are built over several frames.
				CameraFade.SetCameraActive (true);
			}

			//ステージレベルボタンの初期化
			yield return StartCoroutine (Init ());

			//フェードインスタート
			if (!CameraFade.IsFadeLock) {
				// When locked, the incoming transition's fade is reused and the lock is cleared.
				yield return CameraFade.Start (CameraFade.Mode.Out, 0.5f);
			} else {
				CameraFade.IsFadeLock = false;
			}
			
			//広告を表示
			if (AdExtension.Singleton<AdInterstitial>.Instance != null && IAPExtention.GetRemoveAdsFlug() == false && Random.Range (0, 100) < Act.ActData.GetInt("stselect_showrate")) {
				// The ad shows when a 0–99 roll is below the "stselect_showrate" value; a rate of
				// 50 gives rolls 0–49.
				AdExtension.Singleton<AdInterstitial>.Instance.StageSelectAdShow();
			}
		}

		/// <summary>
		/// ステージレベルボタンの初期化
		/// </summary>
		private IEnumerator Init()
		{		
			//初期化
			Color fontcolor = Color.white;
			ColorUtility.TryParseHtmlString("#4C2D1E", out fontcolor);
			// Copies are added under the same parent, so the grid lays them out together.
			UIGrid grid = baselevel.Parent.GetComponent<UIGrid>();
			for (int a = 0; a < labels.Length; ++a) {
				//ステージレベルボタンにスクリプトを割り当てる
				UIStageLevel newlevel = null;
				// Index 0 reuses baselevel itself. With three labels, that gives baselevel plus
				// two copies, numbered 1 to 3.
				if (a == 0) {
					newlevel = baselevel.GetComponent<UIStageLevel>();	
				} else {
					//ベースのオブジェクトをコピー
					newlevel = NGUITools.AddChild(baselevel.Parent, baselevel.gameObject).GetComponent<UIStageLevel>();
				}
				// The Index setter also writes the number label.
				newlevel.Index = (a + 1);

				//ボタンを押した際の処理を割り当てる
				newlevel.OnButtonClick += OnButtonTap;
				
				//リリース情報を取得して解放するかどうか
				string releasetag = PublicMethod.StringBuild("stage", (a + 1), "_release");
				// A missing key reads 0, so the stage stays locked.
				bool isrelease = PlayerPrefs.GetInt (releasetag, 0) == 1;

				//リリースタグとステージの名称を設定する
				newlevel.SetRelease(isrelease, labels[a]);

				//ステージを読むことが出来れば、クリア情報を確認してクリアしているかどうか設定する
				if (newlevel.IsRelease) {
					newlevel.Selection = labels[a];
	
					string cleartag = PublicMethod.StringBuild("stage", (a + 1), "_clear");
					// The clear flag is read only for released stages; locked stages always have
					// their clear mark hidden.
					newlevel.IsClear = PlayerPrefs.GetInt (cleartag, 0) == 1;
				} else {
					//クリア表示を消す
					newlevel.IsClear = false;
				}
				
				grid.AddChild (newlevel.Cache);
				// One button is built per frame, so Init spans labels.Length frames.
				yield return null;
			}

			//ボタンをグリッドで配置
			if (grid != null) {
				// Repositioning after every button is added applies the final grid layout once.
				grid.Reposition ();
			}

			yield return null;
		}

		/// <summary>
		/// ステージへの移動
		/// </summary>
		public void OnStage(int index)
		{

		}

		/// <summary>
		/// ホーム画面に移動
		/// </summary>
		public void OnHome()
		{
			//フェードチェック
			if (CameraFade.IsActive == true || istap == true) {
				// istap is set inside IOnButton before its first yield, so a second tap in the
				// same frame is already blocked.
				return;
			}
			
			//ボタンを押した際の処理
			StartCoroutine(IOnButton("Home"));
		}

		/// <summary>
		/// 選択したステージレベルに進む
		/// </summary>
		/// <param name="value">ステージ番号</param>
		public void OnButtonTap(int value)
		{			
			//フェードチェック
			if (CameraFade.IsActive == true || istap == true) {
				// Taps during a fade, or after an earlier tap, are ignored.
				return;
			}

			// A value of 5 gives "Stage05"; any name that SceneMerge.IsStage rejects is replaced
			// by "Home".
			string scenename = PublicMethod.StringBuild("Stage", value.ToString("d2"));
			scenename =  SceneMerge.IsStage(scenename)? scenename: "Home";

			//ボタンを押した際の処理
			StartCoroutine(IOnButton(scenename));
		}

		/// <summary>
		/// ボタンを押した時の処理
		/// </summary>
		/// <param name="scenename">移動するシーン名</param>
		private IEnumerator IOnButton(string scenename)
		{
			AudioController.StopMusic(0.5f);
			//ボタンを押した時のSE
			istap = true;
			// The transition waits for this clip's length, or 0.5 seconds when Play returns null.
			AudioObject audio = AudioController.Play ("btn_move");
			//SE待ち
			yield return CoroutineCommon.Wait((audio != null)? audio.clipLength: 0.5f);
			// Set before Trans, so the next scene's Start skips its own fade-in and clears the
			// lock.
			CameraFade.IsFadeLock = true;
			//フェードして指定したシーンへ
			yield return CameraFade.Trans(1.0f, scenename);
		}
	}
}
