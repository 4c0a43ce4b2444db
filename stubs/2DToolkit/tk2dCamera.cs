// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraSettings: the settings and zoom set on the object's Camera; nothing is drawn.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter = 100f;
    public float fieldOfView = 60f;
}

// Whenever the settings or the zoom change (checked on waking and each frame) it sets the Camera's field of view
// from the settings, and its orthographic size so that one world unit shows orthographicPixelsPerMeter x ZoomFactor pixels.
public class tk2dCamera : MonoBehaviour
{
    [SerializeField] tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
    [SerializeField] float zoomFactor = 1f;
    Vector3 applied = new Vector3(float.NaN, 0f, 0f);

    public tk2dCameraSettings CameraSettings => cameraSettings;
    public Camera ScreenCamera => GetComponent<Camera>();

    public float ZoomFactor
    {
        get => zoomFactor;
        set
        {
            zoomFactor = value;
            UpdateCamera();
        }
    }

    void Awake() => UpdateCamera();
    void Update() => UpdateCamera();

    void UpdateCamera()
    {
        Camera cam = ScreenCamera;
        var now = new Vector3(cameraSettings.fieldOfView, cameraSettings.orthographicPixelsPerMeter, zoomFactor);
        if (cam == null || zoomFactor <= 0f || now == applied) return;
        applied = now;
        cam.fieldOfView = cameraSettings.fieldOfView;
        cam.orthographicSize = Screen.height / (2f * cameraSettings.orthographicPixelsPerMeter * zoomFactor);
    }
}
