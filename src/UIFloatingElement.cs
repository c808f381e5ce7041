/*
 * Moves a UI element once, when it wakes, so its layout designed for a 16:9 aspect ratio fits the
 * actual screen, and then removes this component.
 */
using UnityEngine;

public class UIFloatingElement : MonoBehaviour 
{
    public Camera cam;
    public UIFloatSide side;
    public UIFloatType type;
    /// <summary>
    /// This is the design aspect ratio, 16:9.
    /// </summary>
    private float designAspect = 1.7777f;

    public enum UIFloatSide
    {
        Left,
        Right
    };

    public enum UIFloatType
    {
        Relative, 
        Proportional
    };

    // Use this for initialization
    void Awake () 
    {
        AdjustPosition();
    }

    public void AdjustPosition()
    {
        Vector3 pos = transform.localPosition;

        // The main camera is used when none is assigned. Relative mode needs its orthographicSize.
        if ( cam == null )
            cam = Camera.main;
        
        if (type == UIFloatType.Relative)
        {
            float dir = (side == UIFloatSide.Left) ? -1 : 1;
            float shift = ScreenAspect * dir;
            // This simplifies to x + dir × (ScreenAspect − designAspect) × orthographicSize, which
            // is the change in the camera's half-width. On a 4:3 screen with size 5, a right-side
            // element moves about −2.22.
            pos.x = transform.localPosition.x + (-designAspect * dir + shift) * cam.orthographicSize;
        }
        else
        {
            // Proportional mode scales x by the screen-to-design aspect ratio, so on a 4:3 screen
            // x=8 becomes 8 / 1.7777 × 1.3333, or 6.
            pos.x = transform.localPosition.x / designAspect * ScreenAspect;
        }

        transform.localPosition = pos;

        // Removing the component makes the adjustment run only once.
        Destroy(this);
    }

    private float ScreenAspect
    {
        get 
        { 
            // The longer side is divided by the shorter, so the result is never below 1 in either
            // orientation.
            return (Screen.width > Screen.height) ? ((float)Screen.width / (float)Screen.height) : ((float)Screen.height / (float)Screen.width); 
        }
    }
}
