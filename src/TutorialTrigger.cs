using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	// This is managed by a single tutorial manager; triggers required to have the name
	// of the method they want to invoke, but make sure the method exists in tutorial manager first

	public static TutorialManager manager; // single manager specifically for tutorial which controls invoking everything, etc
	public string invokeMethod; // this is the method that the manager will use to decide what to turn on and off
	private bool triggered = false;

	// Use this for initialization
	void Start () 
	{
		if(!manager)
		{
			GameObject managerObject = GameObject.Find ("TutorialManager");
			if(managerObject)
				manager = managerObject.GetComponent<TutorialManager>();
			if(!manager)
			{
				// Logged and not thrown; a later entry would then fail on the null manager.
				Debug.LogError("ERROR::tutorialTrigger invoking " + invokeMethod + "::No manager located!" );
			}
		}
	}

	void OnTriggerEnter( Collider col )
	{
		if( !triggered )
			if( col.gameObject.tag == "Player" )
			{
				triggered = true;
				// invokeMethod must name a method on TutorialManager; Invoke with 0 delay runs it
				// on the next frame.
				manager.Invoke( invokeMethod, 0 );
			}
	}
}
