/*
 * Lists the results a native dialog can return, including rating-prompt answers.
 */
using UnityEngine;

public enum MNDialogResult {

	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
