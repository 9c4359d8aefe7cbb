public class HUDSubscreenManager
{
	public enum Subscreen
	{
		BoostInventory
	}
}
