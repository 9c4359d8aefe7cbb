using UnityEngine;

/// <summary>
/// Call a specified method on click.
/// </summary>

[RequireComponent(typeof(Collider))]
[AddComponentMenu("NGUI/UICallback")]
public class UICallback : MonoBehaviour
{
	public MonoBehaviour Target;
	public string Method;

	/// <summary>
	/// Sends Method to Target's object, or to this object when no Target is set, passing the
	/// clicked object; RequireReceiver makes Unity report an error when nothing handles it.
	/// </summary>
	void OnClick ()
	{
		if(Target != null) {
			Target.SendMessage(Method, gameObject, SendMessageOptions.RequireReceiver);
		} else {
			gameObject.SendMessage(Method, gameObject, SendMessageOptions.RequireReceiver);
		}
	}
}
