/*
 * Keeps a stack of popup screens loaded by resource name, plus persistent screens held outside the
 * stack. Opening pushes a new instance and sends it OnOpenPopup. Closing destroys the entry and,
 * if it was on top, tells the newly exposed popup to reopen or refocus. Update also moves a fade
 * value toward a target and fires the pending callback when it arrives, and turns Escape or
 * gamepad button releases into back and OK messages for the top popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	public class PopupInfo
	{
		public string name;
		public bool fader;
		public GameObject root;
		public bool reopen;
	}

	public static ScreenManager Instance { get; private set; }

	public float fadeTime = 0.2f;

	List<PopupInfo> _popups = new List<PopupInfo>();
	Dictionary<string, GameObject> _persistent = new Dictionary<string, GameObject>();
	float _fade;
	float _fadeTarget;
	EB.Action _fadeDone;
	bool _transitionBlocker;
	bool _cancelHeld;
	bool _okHeld;

	public bool PopupOpen
	{
		get { return _popups.Count > 0; }
	}

	void Awake()
	{
		Instance = this;
	}

	static GameObject Create(string name)
	{
		Object prefab = Resources.Load(name);
		if (prefab == null)
		{
			EB.Debug.LogWarning("ScreenManager > no screen named '{0}'", name);
			return null;
		}
		GameObject go = (GameObject)Instantiate(prefab);
		// Instances are renamed to the resource name so that ClosePopup(name) and FindPopup can
		// match them; a missing resource yields null.
		go.name = name;
		return go;
	}

	public GameObject OpenPopup(string name, bool fader, bool b2, bool b3, bool b4)
	{
		GameObject go = Create(name);
		if (go == null)
		{
			return null;
		}
		// When fader and b2 are both false, the popup below is flagged so that, once it is exposed
		// again, it gets OnOpenPopup rather than OnFocusPopup.
		if (!fader && !b2 && _popups.Count > 0)
		{
			_popups[_popups.Count - 1].reopen = true;
		}
		PopupInfo info = new PopupInfo();
		info.name = name;
		info.fader = fader;
		info.root = go;
		_popups.Add(info);
		go.SendMessage("OnOpenPopup", null, SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public void ClosePopup()
	{
		if (_popups.Count > 0)
		{
			Close(_popups.Count - 1);
		}
	}

	public void ClosePopup(string name)
	{
		// Closes the topmost popup with that name; an unknown name does nothing.
		int index = _popups.FindLastIndex(p => p.name == name);
		if (index >= 0)
		{
			Close(index);
		}
	}

	void Close(int index)
	{
		PopupInfo info = _popups[index];
		_popups.RemoveAt(index);
		if (info.root != null)
		{
			// Deactivating first hides it this frame, since Unity's Destroy takes effect only at
			// the end of the frame.
			info.root.SetActive(false);
			Destroy(info.root);
		}
		// Only closing the top entry notifies the one beneath; closing from the middle of the
		// stack leaves the others untouched.
		if (index == _popups.Count && index > 0 && _popups[index - 1].root != null)
		{
			PopupInfo top = _popups[index - 1];
			top.root.SendMessage(top.reopen ? "OnOpenPopup" : "OnFocusPopup", null, SendMessageOptions.DontRequireReceiver);
			top.reopen = false;
		}
	}

	public GameObject FindPopup(string name)
	{
		PopupInfo info = _popups.FindLast(p => p.name == name);
		// Stack entries win over persistent screens of the same name.
		return info != null ? info.root : GetPersistentScreen(name);
	}

	public EB.Collections.Stack<PopupInfo> GetPopupStack()
	{
		EB.Collections.Stack<PopupInfo> stack = new EB.Collections.Stack<PopupInfo>();
		foreach (PopupInfo info in _popups)
		{
			stack.Push(info);
		}
		return stack;
	}

	public GameObject GetPersistentScreen(string name)
	{
		GameObject go;
		// A destroyed persistent screen compares equal to null under Unity's rules, so it reads as
		// absent and AddPersistentScreen recreates it.
		return _persistent.TryGetValue(name, out go) && go != null ? go : null;
	}

	public void AddPersistentScreen(string name)
	{
		if (GetPersistentScreen(name) == null)
		{
			_persistent[name] = Create(name);
		}
	}

	public void FadeIn(EB.Action done)
	{
		Fade(1f, done);
	}

	public void FadeOut(EB.Action done)
	{
		Fade(0f, done);
	}

	void Fade(float target, EB.Action done)
	{
		// The callback of a fade already in progress still runs, right away, rather than being
		// dropped.
		EB.Action superseded = _fadeDone;
		_fadeTarget = target;
		_fadeDone = done;
		if (superseded != null)
		{
			superseded();
		}
	}

	public void BlockingUI(string titleId, string descId)
	{
		GameObject go = OpenPopup("BlockingUI", true, true, false, true);
		if (go != null)
		{
			go.GetComponent<global::BlockingUI>().SetText(titleId, descId);
		}
	}

	public void Confirmation(bool b1, string titleId, string bodyId, string leftButtonId, string rightButtonId, EB.Action<ConfirmationDialogUI.ButtonIds> callback, bool b2)
	{
		GameObject go = OpenPopup("ConfirmationDialogUI", true, true, false, true);
		if (go != null)
		{
			go.GetComponent<ConfirmationDialogUI>().SetContents(titleId, bodyId, leftButtonId, rightButtonId, callback);
		}
	}

	public void EnableTransitionBlocker(bool enable)
	{
		_transitionBlocker = enable;
	}

	void Update()
	{
		// The value covers a full 0 to 1 range in fadeTime; with 0.2 s at 60 fps each step is
		// about 0.083.
		float step = Time.deltaTime / fadeTime;
		_fade = _fade < _fadeTarget ? Mathf.Min(_fadeTarget, _fade + step) : Mathf.Max(_fadeTarget, _fade - step);
		if (_fade == _fadeTarget && _fadeDone != null)
		{
			// The callback is cleared before it is invoked so that a Fade started inside it is
			// kept.
			EB.Action done = _fadeDone;
			_fadeDone = null;
			done();
		}

		bool cancel = VelbetraGamepad.Instance.CancelPressed();
		bool ok = VelbetraGamepad.Instance.OkPressed();
		// Back fires on release, by comparing last frame's held state with this frame's; the
		// transition blocker stops only back, and OK still reaches the top popup.
		if (!_transitionBlocker && _popups.Count > 0 && (Input.GetKeyUp(KeyCode.Escape) || (_cancelHeld && !cancel)))
		{
			OnBackButton();
		}
		else if (_okHeld && !ok && _popups.Count > 0 && _popups[_popups.Count - 1].root != null)
		{
			_popups[_popups.Count - 1].root.SendMessage("OnGamepadOk", null, SendMessageOptions.DontRequireReceiver);
		}
		_cancelHeld = cancel;
		_okHeld = ok;
	}

	void OnBackButton()
	{
		GameObject top = _popups[_popups.Count - 1].root;
		// Only popups that carry a PopupScript react to back.
		if (top == null || top.GetComponent<PopupScript>() == null)
		{
			return;
		}
		// The popup below is captured before OnClose runs, since closing can change the stack.
		GameObject below = _popups.Count > 1 ? _popups[_popups.Count - 2].root : null;
		top.SendMessage("OnClose", null, SendMessageOptions.DontRequireReceiver);
		if (below != null)
		{
			below.SendMessage("OnChildScreenOSBackButtonPressed", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
