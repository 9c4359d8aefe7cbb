using UnityEngine;

public class CameraController : MonoBehaviour
{
	public bool IntroRunning;
}
