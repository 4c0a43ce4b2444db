/*
 * Shows download progress as a percentage label and a fill bar, and hides its body a short delay
 * after ProgressEnd.
 */
using UnityEngine;
using System.Collections;

namespace GameExtention
{
	public class DLProgressBar : MonoBehaviour
	{
		#region ValueData

		[SerializeField]
		private GameObject body;

		[SerializeField]
		private UILabel progresslabel;

		[SerializeField]
		private UIBasicSprite progressbar;

		[SerializeField,MyRange(0,1)]
		private float waittime = 0.25f;

		#endregion

		#region Logic

		public bool IsActive
		{
			get { return body.activeSelf; }

			set { body.SetActive (value); }
		}

		//進捗状況更新
		public void ProgressUpdate(int count, int maxcount)
		{
			// Divides by maxcount - 1, so count runs 0..maxcount-1: count 2 of 5 gives 0.5, shown
			// as "50.00%" because the % format multiplies by 100.
			var progressvalue	= (float)count / (float)(maxcount - 1);

			//0.00%の表示
			if(progresslabel != null) 
			{
				progresslabel.text		= progressvalue.ToString("0.00%");
			}

			//バーの表示
			if(progressbar != null)
			{
				progressbar.fillAmount	= progressvalue;
			}
		}

		//進捗状況
		public Coroutine ProgressEnd()
		{
			// Returning the Coroutine lets a caller yield until the body is hidden.
			return this.StartCoroutine (IProgressEnd ());
		}

		private IEnumerator IProgressEnd()
		{
			//待機
			yield return new WaitForSeconds (waittime);
			IsActive = false;
		}

		#endregion
	}

}
