using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it display the scene within the bounds of the specified target region.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1.0f;

    Camera mCam;

    // Use this for initialization
    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Screen y grows upward, so bottomRight gives the rect's bottom edge and v0.y - v1.y
            // its height. On a 1000-pixel-high screen, top 800 and bottom 300 give y 0.3 and
            // height 0.5.
            Rect rect = new Rect(
                v0.x / Screen.width,
                v1.y / Screen.height,
                (v1.x - v0.x) / Screen.width,
                (v0.y - v1.y) / Screen.height);

            // Ortho size follows the viewport's height fraction: fullSize 1 at half screen height
            // gives 0.5.
            float size = fullSize * rect.height;

            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
