/*
 * Fades the texture given to SetTexture from transparent to opaque over fadeTime seconds, then
 * lets go of it.
 */
using UnityEngine;

public class TextureFade : MonoBehaviour
{
	public float fadeTime = 0.3f;

	UITexture _texture;
	float _alpha;

	public void SetTexture(UITexture texture)
	{
		_texture = texture;
		_alpha = 0f;
		_texture.alpha = 0f;
	}

	void Update()
	{
		if (_texture == null)
		{
			return;
		}
		// A zero fadeTime gives an infinite step, so Min snaps alpha straight to 1.
		_alpha = Mathf.Min(1f, _alpha + Time.deltaTime / fadeTime);
		_texture.alpha = _alpha;
		if (_alpha >= 1f)
		{
			_texture = null;
		}
	}
}
