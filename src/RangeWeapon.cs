/*
 * Projectile that moves at a fixed velocity, registers with the projectile indicator manager while
 * enabled, and destroys itself after flightTime or on leaving the level bounds.
 */
using UnityEngine;

public class RangeWeapon : MonoBehaviour
{
	public bool delayEndOfGame;
	public float speed = 500f;
	public float flightTime = 1.8f;
	public Vector3 velocity;

	float _flown;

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

	void Update()
	{
		transform.position += velocity * Time.deltaTime;
		_flown += Time.deltaTime;
		// With speed 500 and flightTime 1.8 a shot travels at most about 900 units; with no
		// LevelData only the timer ends it.
		if (_flown > flightTime || LevelData.Instance != null && !LevelData.Instance.bounds.Contains(transform.position))
		{
			Destroy(gameObject);
		}
	}
}
