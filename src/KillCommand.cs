/*
 * Base component exposing a virtual Kill that does nothing unless overridden.
 */
using UnityEngine;

public class KillCommand : MonoBehaviour {
	
	public virtual void Kill()
	{
	}
}
