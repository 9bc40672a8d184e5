/*
 * Lets the "death" animation be scrubbed by hand with an on-screen slider.
 */
using UnityEngine;

public class SidAnimationTestingTime : MonoBehaviour
{
    private float scrubTime;
    private void Start()
    {
        // Speed 0 keeps the clip from advancing on its own, so only the slider's normalizedTime
        // moves it.
        base.animation["death"].speed = 0f;
        base.animation.Play();
    }

    private void OnGUI()
    {
        this.scrubTime = GUI.HorizontalSlider(new Rect(50f, 50f, 300f, 20f), this.scrubTime, 0f, 1f);
        base.animation["death"].normalizedTime = this.scrubTime;
    }
}
