/*
 * A pooled floating score label owned by ScoringManager, which calls Initialize to show it and
 * CalledUpdate each frame while inPlay is set. During its lifespan it follows a rising world
 * anchor projected into screen space. Afterwards it tweens to a fixed position, and ReturnToPool
 * hides it and passes its points to the manager's counter. A static depth counter gives each
 * active popup its own z.
 */
using System.Collections;
using UnityEngine;

public class ScorePopup : MonoBehaviour
{
    private SpriteText popupMesh;
    public Transform worldPosition;
    public float moveUpSpeed = 1f;
    public bool inPlay;
    private float lifespan;
    private float startTime;
    public static Camera myCamera;
    public static ScoringManager scoringManager;
    private Vector3 screenPosition;
    private Hashtable ht = new Hashtable();
    private bool iTweenStarted;
    private int counterIncrement;
    private static float currentPopupDepth;
    private float myDepth;
    private static bool isPhone;

    private void Start()
    {
        // Phone detection relies only on the two exact resolutions 480x320 and 960x640; the static
        // result is shared by all popups.
        isPhone = (Screen.width == 480) && (Screen.height == 320);
        if ((Screen.width == 960) && (Screen.height == 640))
        {
            isPhone = true;
        }
        // Each popup's Start resets the shared depth counter to 2.5.
        currentPopupDepth = 2.5f;
        this.popupMesh = base.GetComponent<SpriteText>();
        if (myCamera == null)
        {
            // The camera is looked up once and then shared by every popup through the static
            // field.
            myCamera = GameObject.Find("ParentCamera").camera;
        }
    }

    public void CalledUpdate()
    {
        if ((Time.time - this.startTime) > this.lifespan)
        {
            // iTweenStarted makes the fly-away tween start only once, not on every frame after the
            // lifespan ends.
            if (!this.iTweenStarted)
            {
                this.iTweenStarted = true;
                this.ht.Clear();
                this.ht.Add("position", new Vector3(476f, 243f, 0f));
                this.ht.Add("easetype", iTween.EaseType.easeInQuad);
                this.ht.Add("time", 0.25f);
                this.ht.Add("oncompletetarget", base.gameObject);
                // When the 0.25 s tween finishes, iTween calls ReturnToPool on this object.
                this.ht.Add("oncomplete", "ReturnToPool");
                iTween.MoveTo(base.gameObject, this.ht);
            }
        }
        else
        {
            this.worldPosition.Translate(Vector3.up * (Time.deltaTime * this.moveUpSpeed));
            this.screenPosition = myCamera.WorldToScreenPoint(this.worldPosition.position);
            // Shifts screen coordinates so the screen centre becomes the origin; on 960x640 the
            // point (480,320) becomes (0,0). z then takes this popup's own depth.
            this.screenPosition.x -= Screen.width * 0.5f;
            this.screenPosition.y -= Screen.height * 0.5f;
            this.screenPosition.z = this.myDepth;
            base.transform.position = this.screenPosition;
        }
    }

    public void Initialize(string text, Color color, Transform worldStartPosition, float _lifespan, int increment, float scale)
    {
        // Phone resolutions shrink the label to 85% of the requested scale.
        this.popupMesh.transform.localScale = (Vector3.one * scale) * (!isPhone ? 1f : 0.85f);
        this.iTweenStarted = false;
        this.worldPosition.parent = base.transform.parent;
        this.inPlay = true;
        base.renderer.enabled = true;
        this.popupMesh.Text = text;
        this.worldPosition.position = worldStartPosition.position;
        // Raises the start point higher for distant targets. The distance is clamped to 4..75 and
        // multiplied by 0.01333, giving about 0.05..1, which lerps between 1 and 7 units. A target
        // 30 units away gives 0.4, so the label starts 3.4 units up.
        this.worldPosition.Translate(Vector3.up * Mathf.Lerp(1f, 7f, Mathf.Clamp(Vector3.Distance(myCamera.transform.position, this.worldPosition.position), 4f, 75f) * 0.01333f));
        this.lifespan = _lifespan;
        this.startTime = Time.time;
        this.counterIncrement = increment;
        // Takes the current depth, then lowers the shared value by 0.25 for the next popup;
        // ReturnToPool adds the 0.25 back.
        this.myDepth = currentPopupDepth;
        currentPopupDepth -= 0.25f;
    }

    public void ReturnToPool()
    {
        this.inPlay = false;
        base.renderer.enabled = false;
        // The popup's points reach the on-screen counter only now, through IncrementDisplay.
        scoringManager.IncrementDisplay(this.counterIncrement);
        currentPopupDepth += 0.25f;
    }
}
