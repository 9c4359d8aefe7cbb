using System.Collections.Generic;
using UnityEngine;

public class GachaSpinner : MonoBehaviour
{
	public void Open()
	{
		throw new System.NotImplementedException();
	}

	public void Close()
	{
		throw new System.NotImplementedException();
	}

	public void Exit()
	{
		throw new System.NotImplementedException();
	}

	public void SetSpinResult(GachaManager.GachaResult result, List<GachaManager.GachaResult> prespin, GachaTableItem table, EB.Action onAnimationComplete)
	{
		throw new System.NotImplementedException();
	}
}
