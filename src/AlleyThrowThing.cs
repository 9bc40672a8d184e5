using UnityEngine;
using System.Collections;

/// <summary>
/// Marks the props in the alley that BrainAlleyChase lists, per trigger, as things to throw. The
/// chase only holds them in its arrays and never acts on them, so they carry no behaviour of their
/// own.
/// </summary>
public class AlleyThrowThing : MonoBehaviour
{
}
