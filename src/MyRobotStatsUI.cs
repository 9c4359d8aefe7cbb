/*
 * Fills rows named Attribute0, Attribute1 and so on with each robot attribute's name and summed
 * value, in enum declaration order, and closes through its back button.
 */
using UnityEngine;

public class MyRobotStatsUI : MonoBehaviour
{
	MyRobotUI _parent;

	public void SetParentScreen(MyRobotUI parent)
	{
		_parent = parent;
	}

	void Start()
	{
		EB.Util.FindComponent<ButtonScript>(EB.Util.GetObjectExactMatch(gameObject, "BackButton")).onButtonClick += OnBack;
		int i = 0;
		foreach (RobotAttribute.RobotAttributeType attrib in System.Enum.GetValues(typeof(RobotAttribute.RobotAttributeType)))
		{
			GameObject row = EB.Util.GetObjectExactMatch(gameObject, "Attribute" + i++);
			// Health is shown as is, and every other attribute is scaled by ten, so a Damage total
			// of 2.5 displays as 25 after formatting to whole numbers.
			float value = Profile.Instance.GetRobotAttributeValue(attrib) * (attrib == RobotAttribute.RobotAttributeType.Health ? 1f : 10f);
			EB.UIUtils.SetLabelContents(row, "LabelAttributeName", "ID_UI_ATTRIBUTE_" + attrib.ToString().ToUpper());
			EB.UIUtils.SetLabelContents(row, "LabelAttributeValue", EB.Localizer.Format("ID_UI_ATTRIBUTE_PLUS", value.ToString("0")));
		}
	}

	void OnBack(GameObject caller)
	{
		ScreenManager.Instance.ClosePopup();
		// The parent is told only after the popup has been closed.
		if (_parent != null)
		{
			_parent.OnSubscreenClose();
		}
	}
}
