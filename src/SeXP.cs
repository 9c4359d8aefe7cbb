/*
 * Spawns a floating XP label at a viewport position that stays opaque for one second, fades out
 * over half a second and then destroys itself.
 */
using UnityEngine;

public static class SeXP
{
	public static void CreateAtVP(Vector3 viewportPos, int xp)
	{
		GameObject go = new GameObject("SeXP");
		Camera cam = Camera.main;
		// Without a main camera the viewport position is scaled to screen pixels instead: (0.5,
		// 0.5) on a 1920×1080 screen gives (960, 540).
		go.transform.position = cam != null ? cam.ViewportToWorldPoint(viewportPos) : new Vector3(viewportPos.x * Screen.width, viewportPos.y * Screen.height, 0f);
		go.AddComponent<UILabel>().text = EB.Localizer.Format("ID_UI_XP_GAIN", xp);
		LerpColorAnimation fade = go.AddComponent<LerpColorAnimation>();
		fade.startPoint = Color.white;
		fade.endPoint = new Color(1f, 1f, 1f, 0f);
		fade.timeToBeginAnimation = 1f;
		fade.animationDuration = 0.5f;
		fade.animationComplete += () => Object.Destroy(go);
		fade.BeginAnimation();
	}
}
