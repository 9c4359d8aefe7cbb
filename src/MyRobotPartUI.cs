using UnityEngine;

public class MyRobotPartUI : MonoBehaviour
{
	public void SetParameters(CharacterDB.MetaData part, MyRobotUI parent)
	{
		throw new System.NotImplementedException();
	}
}
