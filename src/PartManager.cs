using UnityEngine;

public class PartManager : MonoBehaviour
{
	public static PartManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public float GetUpgradedPartAttributeValue(int partHash, RobotAttribute.RobotAttributeType attribute)
	{
		throw new System.NotImplementedException();
	}
}
