/*
 * Base popup that forwards Unity's Awake and Start to overridable hooks and, on close, runs outro
 * transitions before removing itself from ScreenManager and raising onClosed.
 */
using UnityEngine;

public class PopupScript : MonoBehaviour
{
	public event EB.Action<PopupScript> onClosed;

	bool _closing;

	void Awake()
	{
		OnAwake();
	}

	void Start()
	{
		OnStart();
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
		EB.Sequence.Component.Activate(gameObject, GetType().Name, typeof(SequenceEvent_OnScreenStarted));
	}

	protected virtual void OnClose()
	{
		// Repeated close requests, such as a back press during the outro, start only one
		// transition.
		if (_closing)
		{
			return;
		}
		_closing = true;
		EBUI_TransitionManager.Instance.RunOutroTransitions(gameObject, EB.SafeAction.Wrap(this, OnTransitionOutComplete));
	}

	protected virtual void OnTransitionOutComplete()
	{
		ScreenManager.Instance.ClosePopup(gameObject.name);
		if (onClosed != null)
		{
			onClosed(this);
		}
	}
}
