// Replacement for the PlayMaker plug-in: Fsm, FsmVariables and FsmBool; the machine records the events sent to it and holds named bool variables.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		private FsmVariables variables = new FsmVariables();

		// Every event sent to this machine, in order, for the host to read.
		public readonly List<string> SentEvents = new List<string>();

		public FsmVariables Variables
		{
			get { return variables; }
		}

		public void Event(string fsmEventName)
		{
			SentEvents.Add(fsmEventName);
		}
	}

	public class FsmVariables
	{
		private List<FsmBool> bools = new List<FsmBool>();

		// The bool variables in the order they were made.
		public FsmBool[] BoolVariables
		{
			get { return bools.ToArray(); }
		}

		// Returns the bool variable with this name, made (false) if the machine had none.
		public FsmBool GetFsmBool(string name)
		{
			foreach (FsmBool b in bools)
			{
				if (b.Name == name)
					return b;
			}
			FsmBool made = new FsmBool();
			made.Name = name;
			bools.Add(made);
			return made;
		}
	}

	public class FsmBool
	{
		public string Name { get; set; }
		public bool Value { get; set; }
	}
}
