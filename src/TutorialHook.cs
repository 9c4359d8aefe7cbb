/// <summary>
/// Only wraps Parameters, which carries a single tutorial id.
/// </summary>
public class TutorialHook
{
	public class Parameters
	{
		public string tutorialId;
	}
}
