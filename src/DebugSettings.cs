/// <summary>
/// Global debug flag JoystickLeft, which starts out true.
/// </summary>
public static class DebugSettings
{
	public static bool JoystickLeft = true;
}
