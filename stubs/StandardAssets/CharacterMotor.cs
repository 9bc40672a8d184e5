// Replacement for Unity's Standard Assets CharacterMotor: holds the velocity the game gives it.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	public Vector3 velocity;

	public void SetVelocity(Vector3 velocity)
	{
		this.velocity = velocity;
	}
}
