/*
 * Objective list for story mode: six top-level objectives, some with sub-objectives, each with
 * display text and an int status stored in P31Prefs. Initialize must run before any other method,
 * because they all index the static array it builds. SetObjective changes status only in memory
 * and Save persists it. DisplayObjective puts text in currentObjective and spawns the prefab that
 * prints it.
 */
using UnityEngine;

public class ObjectiveManager : MonoBehaviour
{
	public static Objective[] objectives;

	public static bool initialized;

	/// <summary>
	/// Read by ObjectiveText.Start, so DisplayObjective sets it before instantiating the prefab.
	/// </summary>
	public static string currentObjective = "Continue to follow Brian Ardor. \nDefeat all enemies in your path.";

	public static void Initialize(bool reset)
	{
		objectives = new Objective[6];
		for (int i = 0; i < objectives.Length; i++)
		{
			objectives[i] = new Objective();
		}
		// Sub-objective counts are 2, 0, 5, 1, 1 and 3. Objective 1 has a null array, which every
		// loop below checks for.
		objectives[0].subObjectives = new Objective[2];
		objectives[2].subObjectives = new Objective[5];
		objectives[3].subObjectives = new Objective[1];
		objectives[4].subObjectives = new Objective[1];
		objectives[5].subObjectives = new Objective[3];
		for (int j = 0; j < objectives.Length; j++)
		{
			// Keys are "Objective" plus index, and for sub-objectives plus "Sub" and index, so
			// objective 2, sub 3 is "Objective2Sub3". A missing key gives status 0.
			objectives[j].objectiveStatus = P31Prefs.GetInt("Objective" + j, 0);
			if (objectives[j].subObjectives == null)
			{
				continue;
			}
			for (int k = 0; k < objectives[j].subObjectives.Length; k++)
			{
				objectives[j].subObjectives[k] = new Objective();
				objectives[j].subObjectives[k].objectiveStatus = P31Prefs.GetInt("Objective" + j + "Sub" + k, 0);
			}
		}
		objectives[0].objectiveText = "Locate The Brain, a.k.a. Brian Ardor";
		objectives[0].subObjectives[0].objectiveText = "Follow Brian Ardor";
		objectives[0].subObjectives[1].objectiveText = "Survive The Brain's ambush";
		objectives[1].objectiveText = "Continue to follow Brian Ardor \n     Defeat all enemies in your path";
		objectives[2].objectiveText = "Infiltrate Jupiter Enterprises";
		objectives[2].subObjectives[0].objectiveText = "Infiltrate the upper levels \n     of Jupiter Enterprises";
		objectives[2].subObjectives[1].objectiveText = "Elevator seems to need a key. \n     Find a way to open it";
		objectives[2].subObjectives[2].objectiveText = "Keep up your search for \n     the rest of the emblem fragments";
		objectives[2].subObjectives[3].objectiveText = "Take elevator to upper levels";
		objectives[3].objectiveText = "Acquire the emblem fragment";
		objectives[3].subObjectives[0].objectiveText = "It seems your weapons have \n     little effect. Use your surroundings\n     to help you defeat Hemorrhage";
		objectives[4].objectiveText = "Find your way to the emblem fragment\n     Use the arrow levers to make a clear path";
		objectives[5].objectiveText = "Fight through the erratic world \nThe Brain has led you to";
		objectives[5].subObjectives[0].objectiveText = "Continue through the office obstacles\n     toward the Control Room";
		objectives[5].subObjectives[1].objectiveText = "Eliminate all enemies in the\n     control room.";
		objectives[5].subObjectives[2].objectiveText = "The Brain has you cornered.\n     Find a quick way out.";
		initialized = true;
		// Reset writes zeros only to the stored keys. The statuses already loaded into memory
		// above are left as they are.
		if (reset)
		{
			Reset();
		}
	}

	public static void Save()
	{
		for (int i = 0; i < objectives.Length; i++)
		{
			P31Prefs.SetInt("Objective" + i, objectives[i].objectiveStatus);
			if (objectives[i].subObjectives == null)
			{
				continue;
			}
			for (int j = 0; j < objectives[i].subObjectives.Length; j++)
			{
				P31Prefs.SetInt("Objective" + i + "Sub" + j, objectives[i].subObjectives[j].objectiveStatus);
			}
		}
	}

	public static void Reset()
	{
		for (int i = 0; i < objectives.Length; i++)
		{
			P31Prefs.SetInt("Objective" + i, 0);
			if (objectives[i].subObjectives == null)
			{
				continue;
			}
			for (int j = 0; j < objectives[i].subObjectives.Length; j++)
			{
				P31Prefs.SetInt("Objective" + i + "Sub" + j, 0);
			}
		}
	}

	/// <summary>
	/// Pass subId -1 to set the top-level status. Persists nothing until Save is called.
	/// </summary>
	public static void SetObjective(int objectiveId, int subId, int status)
	{
		if (subId != -1)
		{
			objectives[objectiveId].subObjectives[subId].objectiveStatus = status;
		}
		else
		{
			objectives[objectiveId].objectiveStatus = status;
		}
	}

	/// <summary>
	/// An objectiveId of -1 shows nothing. The prefab is spawned at (0, -200, 0), and its
	/// ObjectiveText takes the text set here.
	/// </summary>
	public static void DisplayObjective(int objectiveId, int subId)
	{
		if (objectiveId != -1)
		{
			if (subId != -1)
			{
				currentObjective = objectives[objectiveId].subObjectives[subId].objectiveText;
			}
			else
			{
				currentObjective = objectives[objectiveId].objectiveText;
			}
			Object.Instantiate(Resources.Load("ObjectiveTextPrefab"), new Vector3(0f, -200f, 0f), Quaternion.identity);
		}
	}

	public static void PrintAll()
	{
	}

	/// <summary>
	/// Lists each objective, its sub-objectives indented with "   * ", and a blank line after each
	/// group.
	/// </summary>
	public static string AllObjectives()
	{
		string text = string.Empty;
		for (int i = 0; i < objectives.Length; i++)
		{
			text = text + objectives[i].objectiveText + "\n";
			if (objectives[i].subObjectives != null)
			{
				for (int j = 0; j < objectives[i].subObjectives.Length; j++)
				{
					text = text + "   * " + objectives[i].subObjectives[j].objectiveText + "\n";
				}
			}
			text += "\n";
		}
		return text;
	}

	/// <summary>
	/// Includes only entries whose status is 1. The trailing newline is added for every objective,
	/// so the result holds at least six blank lines even when none is current.
	/// </summary>
	public static string AllCurrentObjectives()
	{
		string text = string.Empty;
		for (int i = 0; i < objectives.Length; i++)
		{
			if (objectives[i].objectiveStatus == 1)
			{
				text = text + objectives[i].objectiveText + "\n";
			}
			if (objectives[i].subObjectives != null)
			{
				for (int j = 0; j < objectives[i].subObjectives.Length; j++)
				{
					if (objectives[i].subObjectives[j].objectiveStatus == 1)
					{
						text = text + "   * " + objectives[i].subObjectives[j].objectiveText + "\n";
					}
				}
			}
			text += "\n";
		}
		return text;
	}
}
