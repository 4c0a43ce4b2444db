using UnityEngine;

/// <summary>
/// UniWebView Orientation.
/// </summary>
public enum UniWebViewOrientation {
  /// <summary>
  /// Portrait direction.
  /// </summary>
  Portrait = 0,
  /// <summary>
  /// Landscape direction.
  /// </summary>
  LandScape = 1
}

/// <summary>
/// UniWebView Transition type.
/// </summary>
public enum UniWebViewTransitionEdge {
  /// <summary>
  /// No transition when show and hide the webview.
  /// </summary>
  None,
  /// <summary>
  /// Top to down when show, and down to the top when hide.
  /// </summary>
  Top,
  /// <summary>
  /// Left to right when show, and right to left when hide.
  /// </summary>
  Left,
  /// <summary>
  /// Bottom to top when show, and top to bottom when hide.
  /// </summary>
  Bottom,
  /// <summary>
  /// Right to left when show, and left to right when hide.
  /// </summary>
  Right
}
