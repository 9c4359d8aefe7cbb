/*
 * Spins the object's local rotation each frame by degreesPerSecond scaled by frame time.
 */
using UnityEngine;

public class RotateAtSpeed : MonoBehaviour
{
	public Vector3 degreesPerSecond;

	void Update()
	{
		transform.localEulerAngles += degreesPerSecond * Time.deltaTime;
	}
}
