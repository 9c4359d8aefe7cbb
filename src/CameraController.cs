/*
 * Moves the camera from an offset position back to its starting position over introTime seconds.
 * After that, each frame it pans by the gamepad's camera-pan input times panSpeed.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public float introTime;
	public Vector3 introOffset;
	public float panSpeed = 300f;

	Vector3 _home;
	float _elapsed;

	public bool IntroRunning
	{
		get { return _elapsed < introTime; }
	}

	void Start()
	{
		_home = transform.position;
		transform.position = _home + introOffset;
	}

	void Update()
	{
		if (IntroRunning)
		{
			_elapsed += Time.deltaTime;
			// At half of introTime, the camera sits midway between the offset position and home.
			transform.position = Vector3.Lerp(_home + introOffset, _home, _elapsed / introTime);
		}
		else
		{
			transform.position += (Vector3)VelbetraGamepad.Instance.GetCameraPan() * panSpeed * Time.deltaTime;
		}
	}
}
