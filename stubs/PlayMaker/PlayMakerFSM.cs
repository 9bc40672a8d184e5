// Replacement for the PlayMaker plug-in: PlayMakerFSM, the behaviour holding a state machine; its graph is scene data and is not rebuilt here.
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	private Fsm fsm = new Fsm();

	public Fsm Fsm
	{
		get { return fsm; }
	}

	public FsmVariables FsmVariables
	{
		get { return fsm.Variables; }
	}
}
