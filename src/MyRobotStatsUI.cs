using UnityEngine;

public class MyRobotStatsUI : MonoBehaviour
{
	public MyRobotUI parentScreen { get; private set; }

	public void SetParentScreen(MyRobotUI parent)
	{
		parentScreen = parent;
	}
}
