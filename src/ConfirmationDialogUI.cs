/*
 * Two-button dialog. SetContents fills the labels and hooks both buttons to one handler; a null or
 * empty right id hides the right button and centres the left one horizontally. The first answer,
 * from a click or from OnGamepadOk (which counts as Left), closes the popup by this object's name
 * and passes the button to the callback.
 */
using UnityEngine;

public class ConfirmationDialogUI : MonoBehaviour
{
	public enum ButtonIds
	{
		Left,
		Right,
	}

	EB.Action<ButtonIds> _callback;
	bool _answered;

	public void SetContents(string titleId, string bodyId, string leftButtonId, string rightButtonId, EB.Action<ButtonIds> callback)
	{
		_callback = callback;
		EB.UIUtils.SetLabelContents(gameObject, "LabelTitle", titleId);
		EB.UIUtils.SetLabelContents(gameObject, "LabelBody", bodyId);

		GameObject left = EB.Util.GetObjectExactMatch(gameObject, "ButtonLeft");
		GameObject right = EB.Util.GetObjectExactMatch(gameObject, "ButtonRight");
		EB.UIUtils.SetLabelContents(left, "Label", leftButtonId);
		EB.Util.FindComponent<ButtonScript>(left).onButtonClick += delegate { OnButton(ButtonIds.Left); };
		if (string.IsNullOrEmpty(rightButtonId))
		{
			right.SetActive(false);
			Vector3 pos = left.transform.localPosition;
			left.transform.localPosition = new Vector3(0f, pos.y, pos.z);
		}
		else
		{
			EB.UIUtils.SetLabelContents(right, "Label", rightButtonId);
			EB.Util.FindComponent<ButtonScript>(right).onButtonClick += delegate { OnButton(ButtonIds.Right); };
		}
	}

	void OnGamepadOk()
	{
		OnButton(ButtonIds.Left);
	}

	void OnButton(ButtonIds id)
	{
		// Ignores any answer after the first, so a second press can't fire the callback again.
		if (_answered)
		{
			return;
		}
		_answered = true;
		ScreenManager.Instance.ClosePopup(gameObject.name);
		if (_callback != null)
		{
			_callback(id);
		}
	}
}
