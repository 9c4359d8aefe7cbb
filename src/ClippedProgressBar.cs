using UnityEngine;

public class ClippedProgressBar : MonoBehaviour
{
	public void SetValueImmediate(float value)
	{
		throw new System.NotImplementedException();
	}

	public void SetValueAnimated(float value, EB.Action done)
	{
		throw new System.NotImplementedException();
	}

	public float GetValuePerPixel()
	{
		throw new System.NotImplementedException();
	}

	public void UpdateClipRange()
	{
		throw new System.NotImplementedException();
	}
}
