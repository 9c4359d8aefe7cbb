using UnityEngine;

public class RangeWeapon : MonoBehaviour
{
	public bool delayEndOfGame;

	public bool WillDelayEndOfGame()
	{
		return delayEndOfGame;
	}

	void OnEnable()
	{
		if (ProjectileIndicatorManager.Instance != null)
		{
			ProjectileIndicatorManager.Instance.RegisterProjectile(this);
		}
	}

	void OnDisable()
	{
		if (ProjectileIndicatorManager.Instance != null)
		{
			ProjectileIndicatorManager.Instance.UnregisterProjectile(this);
		}
	}
}
