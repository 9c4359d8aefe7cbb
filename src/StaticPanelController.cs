/*
 * Lets a UIPanel's widgets update for a short while: ToggleStaticWidgets clears the panel's static
 * flag and enables this component, and Update sets the flag again after 15 frames and disables
 * itself.
 */
using UnityEngine;

public class StaticPanelController : MonoBehaviour
{
	private UIPanel panel;
	private int frameCounter;

	public void ToggleStaticWidgets()
	{
		enabled = true;
		panel.widgetsAreStatic = false;
		frameCounter = 15;
	}

	void Awake()
	{
		panel = EB.Util.FindComponent<UIPanel>(gameObject);
		enabled = false;
	}

	void Update()
	{
		--frameCounter;

		if (frameCounter <= 0)
		{
			panel.widgetsAreStatic = true;
			enabled = false;
		}
	}
}
