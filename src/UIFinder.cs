/*
 * Static helper returning the first active MultiResUIHandler found, or null.
 */
using UnityEngine;

[AddComponentMenu("Navigation/UI Finder")]
public class UIFinder : MonoBehaviour 
{
	public static MultiResUIHandler Find()
	{
		return (MultiResUIHandler)FindObjectOfType(typeof(MultiResUIHandler));
	}
}
