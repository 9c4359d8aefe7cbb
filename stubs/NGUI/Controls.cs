// Stand-in for NGUI's controls: UICheckbox, UIImageButton, UIInput and UIEventListener.
using UnityEngine;

/// <summary>
/// Both UICheckbox and UIImageButton are empty here; NGUI's UICheckbox toggles a checked state on
/// click, and its UIImageButton swaps sprites.
/// </summary>
public class UICheckbox : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public OnSubmit onSubmit;
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}

	public void Submit()
	{
		if (onSubmit != null) onSubmit(mText);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
