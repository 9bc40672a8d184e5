/*
 * Adds the device's vertical tilt into a running balance value and logs it every frame.
 */
using UnityEngine;

public class AccelBalance : MonoBehaviour
{
    public float threshold;
    public float speed;

    float balancePosition;

    void Update()
    {
        Debug.Log(GetBalance());
    }

    public float GetBalance()
    {
        if (Mathf.Abs(Input.acceleration.y) > threshold)
        {
            // Each call adds again, so other callers make the value move faster.
            balancePosition += Input.acceleration.y * 0.025f;
        }
        return balancePosition;
    }
}
