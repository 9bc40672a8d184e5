/*
 * At startup, flushes P31Prefs and initializes Controller. It then plays two full-screen intro
 * movies in turn, each skippable by input and letterboxed on black, and loads the MainMenu scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The splash renderers and blackBox are set in the scene but not read by this script.
/// </summary>
public class PlayIntroMovies : MonoBehaviour
{
    public MeshRenderer iPadSplash;
    public MeshRenderer retinaSplash;
    public MeshRenderer iPhoneSplash;
    public GUITexture blackBox;

    private void Awake()
    {
        P31Prefs.synchronize();
        Controller.Init();
    }

    private void Start()
    {
        base.StartCoroutine(this.PlayMovies());
    }

    /// <summary>
    /// Runs as a coroutine so the short waits after each movie can yield before the next step.
    /// </summary>
    private IEnumerator PlayMovies()
    {
        Handheld.PlayFullScreenMovie("JL.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        yield return new WaitForSeconds(0.5f);
        Handheld.PlayFullScreenMovie("LabRatsSplashVideo.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        yield return new WaitForSeconds(0.1f);
        Application.LoadLevel("MainMenu");
    }
}
