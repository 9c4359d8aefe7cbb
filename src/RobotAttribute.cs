/// <summary>
/// Enum order matters: part attribute arrays and the stats screen rows are indexed by it.
/// </summary>
public class RobotAttribute
{
	public enum RobotAttributeType
	{
		Health,
		Damage,
		Armor,
		Speed
	}
}
