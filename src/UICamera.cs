using System;
using UnityEngine;

/// <summary>
/// The UI camera: the design size of the UI (virtualWidth x virtualHeight, 200 UI units to a
/// world unit) and the real view in world units, with a notice when the view size changes.
/// </summary>
public class UICamera : MonoBehaviour
{
    private static UICamera _instance;
    public static UICamera instance { get { return Singleton.Get(ref _instance); } }

    public event Action onScreenSizeChanged;
    public float virtualWidth = 1080;
    public float virtualHeight = 1920;
    public bool landscape;
    public Camera uiCamera;

    private float viewWidth, viewHeight;

    void Awake()
    {
        _instance = this;
        if (uiCamera == null) uiCamera = GetComponent<Camera>();
        viewWidth = GetWidth();
        viewHeight = GetHeight();
        landscape = Screen.width > Screen.height;
    }

    public float GetHeight()
    {
        return uiCamera != null ? uiCamera.orthographicSize * 2 : virtualHeight / 200f;
    }

    public float GetWidth()
    {
        return GetHeight() * Screen.width / Screen.height;
    }

    void Update()
    {
        // The view changes with the screen size or the camera size.
        if (GetWidth() != viewWidth || GetHeight() != viewHeight)
        {
            viewWidth = GetWidth();
            viewHeight = GetHeight();
            landscape = Screen.width > Screen.height;
            if (onScreenSizeChanged != null) onScreenSizeChanged();
        }
    }
}
