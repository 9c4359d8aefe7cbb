/*
 * Animates a reward reveal in a window. Decoy rewards flash in turn while the table's token turns,
 * then the token scales down. The real reward then shows and the token scales back up; after
 * resultTime seconds the completion callback fires. Each spin takes a new number from _spin, and
 * Close bumps it too, so a running coroutine checks Live after every wait and stops once its
 * number is stale. Show releases the previously pooled texture before requesting the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaSpinner : MonoBehaviour
{
	public float decoyTime = 0.1f;
	public float resultTime = 1f;

	GameObject _window;
	UILabel _rewardName;
	UITexture _rewardTexture;
	string _texturePath;
	int _spin;

	void Awake()
	{
		_window = EB.Util.GetObjectExactMatch(gameObject, "Window");
		_rewardName = EB.Util.FindComponent<UILabel>(EB.Util.GetObjectExactMatch(gameObject, "RewardName"));
		_rewardTexture = EB.Util.FindComponent<UITexture>(EB.Util.GetObjectExactMatch(gameObject, "RewardTexture"));
	}

	public void Open()
	{
		_window.SetActive(true);
	}

	public void Close()
	{
		++_spin;
		_window.SetActive(false);
	}

	public void Exit()
	{
		Close();
		Show(null);
	}

	public void SetSpinResult(GachaManager.GachaResult result, List<GachaManager.GachaResult> prespin, GachaTableItem table, EB.Action onAnimationComplete)
	{
		Open();
		// A null prespin list means the spin has no decoys.
		EB.Coroutines.Run(Spin(++_spin, result, prespin ?? new List<GachaManager.GachaResult>(), table, onAnimationComplete));
	}

	IEnumerator Spin(int spin, GachaManager.GachaResult result, List<GachaManager.GachaResult> prespin, GachaTableItem table, EB.Action done)
	{
		bool scaled = false;
		GameObject token = table.GetTokenInstance();
		for (int i = 0; i < prespin.Count; ++i)
		{
			if (token != null)
			{
				// Turns the token through one full circle. For example, with 4 decoys it reaches
				// 90, 180, 270 and 360 degrees about y.
				token.transform.localRotation = Quaternion.Euler(0f, 360f * (i + 1) / prespin.Count, 0f);
			}
			Show(prespin[i]);
			yield return new WaitForSeconds(decoyTime);
			if (!Live(spin, table))
			{
				yield break;
			}
		}
		table.ScaleToken(false, () => scaled = true);
		// Waits frame by frame until the scale-down callback sets scaled.
		while (!scaled)
		{
			yield return null;
			if (!Live(spin, table))
			{
				yield break;
			}
		}
		Show(result);
		table.ScaleToken(true, null);
		yield return new WaitForSeconds(resultTime);
		// done fires only for a spin that is still live, so a closed or exited spin never
		// completes.
		if (Live(spin, table))
		{
			done();
		}
	}

	bool Live(int spin, GachaTableItem table)
	{
		// this != null uses Unity's overloaded comparison, which is false once the component is
		// destroyed.
		return spin == _spin && this != null && table != null;
	}

	void Show(GachaManager.GachaResult reward)
	{
		_rewardName.text = reward != null ? reward.rewardNameWithQuantity : string.Empty;
		if (_texturePath != null)
		{
			TexturePoolManager.Instance.ReleaseTexture(_texturePath);
		}
		_texturePath = reward != null ? reward.rewardTexturePath : null;
		// Cleared first so the old texture isn't shown while the new one loads.
		_rewardTexture.mainTexture = null;
		if (_texturePath != null)
		{
			TexturePoolManager.Instance.LoadTexture(_texturePath, this, t => _rewardTexture.mainTexture = t);
		}
	}
}
