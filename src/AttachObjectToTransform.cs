/*
 * Reparents thingToAttach under this object at startup so it moves along.
 */
using UnityEngine;

public class AttachObjectToTransform : MonoBehaviour 
{
	public Transform thingToAttach;
	
	void Start () 
	{
		thingToAttach.parent = transform;	
	}
	
	void Update () 
	{
	
	}
}
