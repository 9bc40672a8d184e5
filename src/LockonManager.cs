/*
 * Forwards lockon requests to the player by message name; the player must handle GetNearLockon,
 * GetLeftLockon and GetRightLockon.
 */
using UnityEngine;

public class LockonManager : MonoBehaviour 
{
	public PlayerRelativeControlDSLockon player;

	public LockonManager()
	{
	}

	public void NewLockon()
	{
		player.SendMessage( "GetNearLockon" );
	}

	public void LockonLeft()
	{
		player.SendMessage( "GetLeftLockon" );
	}

	public void LockonRight()
	{
		player.SendMessage( "GetRightLockon" );
	}
}
