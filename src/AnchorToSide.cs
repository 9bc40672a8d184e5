/*
 * In Awake, shifts this object sideways by half the extra width a screen has over 1024 units when
 * scaled to a height of 768.
 */
using UnityEngine;

public class AnchorToSide : MonoBehaviour {

    public static Vector2 defaultScreenSize = new Vector2(1024, 768);
    public bool anchorLeft;

    void Awake()
    {
        // For a 1136x640 screen: 1136/640*768 = 1363.2, rounded to 1363, so the shift is
        // (1363-1024)/2 = 169.5 units. Screens narrower than 4:3 shift the other way.
        int screenWidth_768 = Mathf.RoundToInt(((float)Screen.width / Screen.height) * defaultScreenSize.y);
        if (anchorLeft)
        {
            transform.Translate(-((screenWidth_768 - defaultScreenSize.x) / 2), 0, 0);
        }
        else
        {
            transform.Translate((screenWidth_768 - defaultScreenSize.x) / 2, 0, 0);
        }
    }
}
