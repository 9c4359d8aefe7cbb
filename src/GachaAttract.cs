using System.Collections.Generic;
using UnityEngine;

public class GachaAttract : MonoBehaviour
{
	public void SetData(List<string> attractItemNames)
	{
		throw new System.NotImplementedException();
	}

	public void EnableCycling(bool enable)
	{
		throw new System.NotImplementedException();
	}
}
