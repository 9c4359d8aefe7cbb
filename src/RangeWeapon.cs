using UnityEngine;

public class RangeWeapon : MonoBehaviour
{
	public bool delayEndOfGame;

	public bool WillDelayEndOfGame()
	{
		return delayEndOfGame;
	}
}
