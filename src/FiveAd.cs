/*
 * Defines this ad network's numeric error codes, ad formats and load states. It also defines the
 * interface an ad object exposes: a listener, a slot id, sound control, its state and LoadAd.
 */
#region ErCode

public enum FiveAdErrorCode{

	NETWORK_ERROR = 1,
	
	NO_CACHED_AD = 2,
	
	NO_FILL = 3,
	
	BAD_APP_ID = 4,
	
	STORAGE_ERROR = 5,
	
	INTERNAL_ERROR = 6,
	
	UNSUPPORTED_OS_VERSION = 7,
	
	INVALID_STATE = 8,
	
	BAD_SLOT_ID = 9,
	
	SUPPRESSED = 10
	
}
#endregion

#region Format

public enum FiveAdFormat{

	INTERSTITIAL_LANDSCAPE = 1,

	INTERSTITIAL_PORTRAIT  = 2,

	IN_FEED                = 3,

	/// <summary>
	/// The numbers skip 4 and 6. Keep explicit numbers on new entries so existing codes keep their
	/// values.
	/// </summary>
	W320_H180 = 5,
	
	CUSTOM_LAYOUT = 7
}	
#endregion

#region Interface

public interface FiveAdInterface{
	
	FiveAdListener GetListener();
	void SetListener(FiveAdListener listener);
	string GetSlotId();
	bool IsSoundEnabled();
	void EnableSound(bool enabled);
	FiveAdState GetState();
	void LoadAd();
	
}
#endregion

#region State

public enum FiveAdState{

	/// ロード前
	NOT_LOADED = 1,

	/// ロード中
	LOADING = 2,

	/// ロード完了
	LOADED = 3,

	/// 動画再生中
	SHOWING = 4,

	/// 動画終了
	CLOSED = 5,

	/// エラー
	ERROR = 6

}	
#endregion
