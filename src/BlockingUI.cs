/*
 * Fills this screen's title and description labels from two text ids.
 */
using UnityEngine;

public class BlockingUI : MonoBehaviour
{
	public void SetText(string titleId, string descId)
	{
		EB.UIUtils.SetLabelContents(gameObject, "LabelTitle", titleId);
		EB.UIUtils.SetLabelContents(gameObject, "LabelDescription", descId);
	}
}
