/*
 * Scales a part's base attribute by its upgrade count: with upgradeStep 0.1 and three upgrades, a
 * base of 20 becomes 20 × 1.3 = 26.
 */
using UnityEngine;

public class PartManager : MonoBehaviour
{
	public static PartManager Instance { get; private set; }

	public float upgradeStep = 0.1f;

	void Awake()
	{
		Instance = this;
	}

	public float GetUpgradedPartAttributeValue(int partHash, RobotAttribute.RobotAttributeType attribute)
	{
		CharacterDB.MetaData part = CharacterDB.GetMetaData(partHash);
		int i = (int)attribute;
		// Unknown parts, or attributes past the end of the part's array, yield zero.
		if (part == null || part.attributes == null || i >= part.attributes.Length)
		{
			return 0f;
		}
		return part.attributes[i] * (1f + upgradeStep * Profile.Instance.GetPartUpgradeProgress(partHash));
	}
}
