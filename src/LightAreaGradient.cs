/*
 * Tints the scene's ambient light with a colour blended between two colours, according to how far
 * the player is along one axis from a start marker to an end marker. Start looks up the object
 * named Player. A Player-tagged collider entering or leaving this trigger sets a flag, and while
 * it is set Update recomputes the colour every frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class LightAreaGradient : MonoBehaviour {

    Transform player;
    bool playerInside;

    public enum Axis
    {
        X,
        Y,
        Z
    }

    public Axis axis;
    public Transform startPoint;
    public Transform endPoint;

    public bool changeAmbientLight;

    public Light[] otherLights;

    public Color startPointColor;
    public Color endPointColor;

    float playerValue;
    float startValue;
    float endValue;
	// Use this for initialization
	void Start ()
    {
        player = GameObject.Find("Player").transform;
    }

    // Update is called once per frame
    void Update ()
    {
        if(playerInside)
        {
            ChangeLights();
        }      
    }

    void ChangeLights()
    {

        if (axis == Axis.X)
        {
            playerValue = player.position.x;
            startValue = startPoint.position.x;
            endValue = endPoint.position.x;
        }
        if (axis == Axis.Y)
        {
            playerValue = player.position.y;
            startValue = startPoint.position.y;
            endValue = endPoint.position.y;
        }
        if (axis == Axis.Z)
        {
            playerValue = player.position.z;
            startValue = startPoint.position.z;
            endValue = endPoint.position.z;
        }

        // For example, start 0, end 10 and player 5 give 0.5; Color.Lerp clamps this to 0..1, so
        // beyond either marker that marker's colour holds.
        float fraction = ((playerValue - startValue) / (endValue - startValue));
        Color calculatedColor = Color.Lerp(startPointColor,endPointColor,fraction);
        
        RenderSettings.ambientLight = calculatedColor;
    }      
    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            playerInside = true;
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.tag == "Player")
        {
            playerInside = false;
            // Recomputes once on exit because Update stops once the flag clears, which leaves the
            // colour at the exit position.
            ChangeLights();
        }
    }
}
