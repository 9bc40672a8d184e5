/*
 * Letterboxes or pillarboxes the camera once at startup, so its centred viewport keeps the
 * horizontal:vertical ratio inside the current window.
 */
using UnityEngine;

public class LockCameraAspectRatio : MonoBehaviour
{
	// Use this for initialization
    public float horizontal = 16;
    public float vertical = 9;

    void Start ()
    {
        float targetAspectRatio = horizontal / vertical;
        float windowAspect = (float)Screen.width / Screen.height;
        float scaleHeight = windowAspect / targetAspectRatio;
        Camera camera = GetComponent<Camera>();

        // A window narrower than the target, e.g. 4:3 against 16:9, gives 0.75: full width, 75%
        // height and 12.5% bars top and bottom.
        if (scaleHeight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleHeight;
            rect.x = 0f;
            rect.y = (1.0f - scaleHeight) / 2f;

            camera.rect = rect;
        }
        else
        {
            float scaleWidth = 1.0f / scaleHeight;

            Rect rect = camera.rect;

            rect.width = scaleWidth;
            rect.height = 1f;
            rect.x = (1f - scaleWidth) / 2f;
            rect.y = 0;

            camera.rect = rect;
        }
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
