using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spreads flare culling over three frames, so each flare's visibility lags by up to two frames.
/// </summary>
public class LensFlareCullerManager : MonoBehaviour
{
	List<LensFlareCuller> cullers1;
	List<LensFlareCuller> cullers2;
	List<LensFlareCuller> cullers3;
	int listToCull = 1;
	
	void Awake()
	{
		Debug.Log("where am i at");
		cullers1 = new List<LensFlareCuller>();
		cullers2 = new List<LensFlareCuller>();
		cullers3 = new List<LensFlareCuller>();
		//get references to all of the lens flare cullers in the scene
		var allCullers = FindObjectsOfType(typeof(LensFlareCuller)) as LensFlareCuller[];
		//we're going to cull the cullers (ha!), since we only need to update a third of our number per frame
		int cullCount = allCullers.Length / 3;
		cullCount += 1;
		//first one-third
		int i = 0;
		// The length check stops the first loop when there are fewer cullers than cullCount.
		for (i = 0; i < cullCount && i < allCullers.Length; i+=1)
		{
			cullers1.Add(allCullers[i]);
		}
		//second one-third
		for (; i < cullCount*2 && i < allCullers.Length; i+=1)
		{
			cullers2.Add(allCullers[i]);
		}
		//last one-third
		for (; i < allCullers.Length; i+=1)
		{
			cullers3.Add(allCullers[i]);
		}
		foreach(LensFlareCuller culler in cullers1)
		{
			culler.Init();
		}
		foreach (LensFlareCuller culler in cullers2)
		{
			culler.Init();
		}
		foreach(LensFlareCuller culler in cullers3)
		{
			culler.Init();
		}
		//when all the cullers have a chance to set their lens flare to "off", we'll let the culler manager begin turning them on
		enabled = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if(listToCull == 1)
		{
			//first-third
			foreach(LensFlareCuller culler in cullers1)
			{
				culler.Tick();
			}
		}
		if(listToCull == 2)
		{
			//second-third
			foreach(LensFlareCuller culler in cullers2)
			{
				culler.Tick();
			}
		}
		if(listToCull == 3)
		{
			//last-third
			foreach(LensFlareCuller culler in cullers3)
			{
				culler.Tick();
			}
		}
		//if we've done the first-third, second-third, and last-third, we start over with the first-third
		if(listToCull == 3)
		{
			listToCull = 1;
		}
		else
		{
			listToCull += 1;
		}
	}
}
