/*
 * Sets up a stage select screen built from the uGUI level buttons in the reorderable list. Awake
 * seeds stage 1 as released. Start then loads the SoundControl scene, reads each stage's release
 * and clear flags from PlayerPrefs, fades in and may show an interstitial. Button clicks arrive
 * through OnLevelClick at OnStage, and OnHome shares the same exit. Both funnel into IOnButton,
 * which blocks further taps and starts the scene transition.
 */
using UnityEngine;
using System.Collections;
using Malee;
using System;

namespace UI.StageSelect
{
	/// <summary>
	/// ステージレベルリスト
	/// </summary>
	[System.Serializable]
	public class UIStageLevelUGUIList : ReorderableArray<UIStageLevelUGUI> {}

	/// <summary>
	/// UnityUIステージセレクト
	/// </summary>
	public class UIStageSelectUGUI : MonoBehaviour
	{
		/// <summary>
		/// タップしてるか
		/// </summary>
		private bool istap = false;

		/// <summary>
		/// ステージレベルのボタンリスト
		/// </summary>
		[SerializeField]
		[Reorderable]
		private UIStageLevelUGUIList buttons;

		/// <summary>
		/// Awake runs before Start's Init reads these keys, so stage 1 shows as released on first
		/// launch; an existing value is never overwritten.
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
			//SEのコントロールパネルを確認
			yield return SceneMerge.AddLoadSceneAsync("SoundControl");
			SoundControl svcon = SceneMerge.GetSceneRootObject<SoundControl>("SoundControl");
			// If the loaded scene has no SoundControl root, it is unloaded again.
			if(svcon == null)
			{
				yield return SceneMerge.UnloadSceneAsync("SoundControl");
			}

			//暗転用の背景を表示
			if (CameraFade.IsActive == false) {
				// The fade camera covers the screen while the buttons are set up.
				CameraFade.SetCameraActive (true);
			}

			//ステージレベルボタンの初期化
			yield return StartCoroutine (Init ());

			//フェードインスタート
			if (!CameraFade.IsFadeLock) {
				// A 0.5-second fade-in; when locked, the previous scene's transition fade is used
				// and the lock is cleared.
				yield return CameraFade.Start (CameraFade.Mode.Out, 0.5f);
			} else {
				CameraFade.IsFadeLock = false;
			}

			//広告を表示
			if (AdExtension.Singleton<AdInterstitial>.Instance != null && IAPExtention.GetRemoveAdsFlug() == false && UnityEngine.Random.Range (0, 100) < Act.ActData.GetInt("stselect_showrate", 50)) {
				// Shown when the ad singleton exists, ads are not removed, and a roll of 0–99 is
				// below the rate (default 50). For example, with a rate of 30, rolls 0–29 show the
				// ad.
				AdExtension.Singleton<AdInterstitial>.Instance.StageSelectAdShow();
			}
		}
		
		/// <summary>
		/// ステージレベルボタンの初期化
		/// </summary>
		private IEnumerator Init()
		{		
			//初期化
			for (int a = 0; a < buttons.Count; ++a) {
				if(buttons[a] == null)
				{
					// Skipping keeps the numbering: slot a still maps to stage a+1.
					continue;
				}

				// For a = 0 this gives "stage1_release" and "stage1_clear".
				string releasetag = PublicMethod.StringBuild ("stage", (a + 1), "_release");
				string cleartag = PublicMethod.StringBuild ("stage", (a + 1), "_clear");
				// Only the stored value 1 counts; a missing key reads 0, meaning locked or not
				// cleared.
				bool isrelease = PlayerPrefs.GetInt (releasetag, 0) == 1;
				bool isclear = PlayerPrefs.GetInt (cleartag, 0) == 1;

				//ステージレベルに情報を
				buttons[a].Index = (a + 1);
				buttons[a].IsRelease = isrelease;
				buttons[a].IsClear = isclear;
				buttons[a].OnLevelClick += OnStage;
			}
			
			yield return null;
		}

		/// <summary>
		/// ステージへの移動
		/// </summary>
		public void OnStage(UIStageLevelUGUI button)
		{
			//フェードチェック
			if (CameraFade.IsActive == true || istap == true || !button.IsRelease) {
				// Taps on a locked stage, during a fade, or after an earlier tap are ignored.
				return;
			}
			AdInterstitial.IsExclusion = false;			
			// "d2" pads the index: Index 3 gives "Stage03", and Index 12 gives "Stage12".
			string scenename = PublicMethod.StringBuild("Stage", button.Index.ToString("d2"));

			StartCoroutine (IOnButton (scenename));
		}

		/// <summary>
		/// ホーム画面に移動
		/// </summary>
		public void OnHome()
		{
			//フェードチェック
			if (CameraFade.IsActive == true || istap == true) {
				return;
			}
			AdInterstitial.IsExclusion = false;
			AdInterstitial.IsExclusion = false;

			StartCoroutine (IOnButton ("Home"));
		}


		/// <summary>
		/// ボタンを押した時の処理
		/// </summary>
		/// <param name="scenename">移動するシーン名</param>
		private IEnumerator IOnButton(string scenename)
		{
			AudioController.StopMusic(0.5f);
			// StartCoroutine runs this up to its first yield at once, so istap is already set when
			// OnStage or OnHome returns.
			istap = true;
			// The Home button plays "btn", and stages play "btn_start_next"; the transition starts
			// without waiting for the clip.
			AudioObject audio = AudioController.Play (scenename == "Home" ? "btn" : "btn_start_next");
			CameraFade.IsFadeLock = true;
			yield return CameraFade.Trans(1.0f, scenename);
		}
	}
}
