/*
 * Fires a rocket when the player enters the trigger, then locks itself until a cooldown ends. Two
 * chained iTween moves to the box's own position act as timers. The first lasts 0.5 s and calls
 * PulldownComplete. That one waits 1 s and then cooldownTime before CooldownComplete clears
 * cooling. The label shows a countdown while cooling and "!!!" when the box is ready.
 */
using UnityEngine;
using System.Collections;

public class AneurismRocketBox : MonoBehaviour
{

    public float cooldownTime;
    public Transform rocketSpawnPoint;
    public GameObject rocketPrefab;
    bool cooling = false;
    float fireTime;
    public TextMesh countdownTimer;
    public ParticleEmitter rocketSmoke;

    public AudioClip[] clips;

    void Update()
    {
        // Randomizes the label's alpha between 0.6 and 1 every frame for a flicker.
        countdownTimer.renderer.material.SetColor("_Color", new Color(1, 1, 1, Random.Range(0.6f, 1.0f)));

        if (cooling)
        {
            // Truncates the remaining time and adds one. With cooldownTime 5, 2.3 s after firing
            // it shows (int)2.7 + 1 = 3.
            countdownTimer.text = ((int)(fireTime + cooldownTime - Time.time) + 1).ToString();
        }
        else
        {
            countdownTimer.text = "!!!";
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player" && !cooling)
        {
            Instantiate(rocketPrefab, rocketSpawnPoint.position, rocketSpawnPoint.rotation);
            audio.PlayOneShot(clips[0]);

            Hashtable ht = new Hashtable();

            // The target is the box's current position, so this tween acts as a 0.5 s delay unless
            // something else moves the box.
            ht.Add("position", transform.position);
            ht.Add("time", 0.5f);
            ht.Add("oncompletetarget", gameObject);
            ht.Add("oncomplete", "PulldownComplete");
            iTween.MoveTo(gameObject, ht);
            ht.Clear();

            cooling = true;
            fireTime = Time.time;

            rocketSmoke.Emit();
        }
    }

    void PulldownComplete()
    {
        Hashtable ht = new Hashtable();
        ht.Add("position", transform.position);
        ht.Add("time", cooldownTime);
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncomplete", "CooldownComplete");
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("delay", 1);
        iTween.MoveTo(gameObject, ht);
        ht.Clear();
    }

    void CooldownComplete()
    {
        cooling = false;
    }
}
