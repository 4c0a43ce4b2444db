/*
 * Lists the Android dialog themes a native dialog can use.
 */
using UnityEngine;

public enum MNAndroidDialogTheme {
	
	ThemeDeviceDefaultDark,
	ThemeDeviceDefaultLight,
	ThemeHoloDark,
	ThemeHoloLight,
	ThemeTraditional

}
