/*
 * Corpse object that destroys itself lifetime seconds after Start or on checkpoint reset, can
 * dissolve by raising its material's alpha cutoff, and plays one forward-death animation.
 */
using UnityEngine;

public class Husk : MonoBehaviour
{
	
	public float lifetime = 7;
	float timeKilled;

    public bool fallForwardOnStart;

	void Start()
	{
		timeKilled = Time.time;
	}
	
	void Update()
	{
        if (dissolvingBro)
        {
            myMesh.material.SetFloat("_Cutoff", myMesh.material.GetFloat("_Cutoff") + Time.deltaTime * 0.2f);
        }
		if(Time.time - timeKilled > lifetime)
		{
			Destroy(gameObject);
		}
        // After the level's first second, a husk that is not dissolving plays frames 920–957
        // through PlayAnim; otherwise the next check plays animForwardDeath at once. Both branches
        // clear the flag, so only one animation runs.
        if (!dissolvingBro && fallForwardOnStart && Time.timeSinceLevelLoad > 1)
        {
            fallForwardOnStart = false;
            PlayAnim("piss");
        }

        if (fallForwardOnStart)
        {
            fallForwardOnStart = false;
            animation.Play("animForwardDeath");
        }
		
	}
    public bool dissolvingBro;
    public Renderer myMesh;
    public void ResetToCheckpoint()
    {
        Destroy(gameObject);
    }
    public void PlayAnim(string animToPlay)
    {
        animation.AddClip(animation.clip, "forwardDeath", 920, 957);
        animation.CrossFade("forwardDeath");
    }
}
