public static class Arsenal
{
	public static int GetWeaponIndex(string weaponName)
	{
		throw new System.NotImplementedException();
	}
}
