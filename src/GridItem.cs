/*
 * Grid cell that requests its texture from TexturePoolManager on Load, fades it in once it
 * arrives, and releases it by path on Unload. hasTextureAssigned pairs the two calls, so the pool
 * sees one load per release.
 */
using ProtoBuf;
using EB.Sparx;
using UnityEngine;

public class GridItem : MonoBehaviour {

	public GameObject uiTextureContainer;
	protected UITexture uiTexture = null;

	public string texturePath = string.Empty;

	public bool hasTextureAssigned
	{
		get;
		protected set;
	}

	public static void EmptyTextureCache()
	{
		TexturePoolManager.Instance.ClearPool(false);
	}

	public virtual void Load()
	{
		if (uiTextureContainer == null)
		{
			return;
		}

		// The flag is set when the texture is requested rather than when it arrives, so repeated
		// Load calls before the callback do not request it again.
		if (!hasTextureAssigned && !string.IsNullOrEmpty(texturePath))
		{
			TexturePoolManager.Instance.LoadTexture(texturePath,this,OnTextureLoaded);
			hasTextureAssigned = true;
		}
	}
	
	void Awake()
	{
		if(gameObject.GetComponent<TextureFade>() == null)
		{
			gameObject.AddComponent<TextureFade>();	
		}
		hasTextureAssigned = false;
		
		if (gameObject.GetComponent<UIDragPanelContents>() == null)
		{
			gameObject.AddComponent<UIDragPanelContents>();	
		}
		
		OnAwake();
	}

	protected virtual void OnAwake()
	{
		if (uiTextureContainer == null)
		{
			return;
		}

		uiTexture = EB.Util.FindComponent<UITexture>(uiTextureContainer);
		if (uiTexture == null)
		{
			EB.Debug.LogError("Missing UITexture component!", this);
		}

		// The texture starts invisible; TextureFade takes over its alpha once a texture is loaded.
		uiTexture.alpha = 0.0f;
	}

	protected virtual void OnTextureLoaded(Texture2D texture)
	{
		if (texture != null && uiTexture != null)
		{
			// Kept disabled while the texture is swapped, so the new texture is not drawn before
			// TextureFade takes over.
			uiTexture.enabled = false;
			uiTexture.alpha = 0.0f;
			uiTexture.mainTexture = texture;
			GetComponent<TextureFade>().SetTexture(uiTexture);
			uiTexture.enabled = true;
		}
	}

	public virtual void Unload()
	{
		if (uiTextureContainer == null)
		{
			return;
		}

		if (hasTextureAssigned)
		{
			uiTexture.alpha = 0.0f;
			uiTexture.mainTexture = null;
			uiTexture.enabled = false;
			TexturePoolManager.Instance.ReleaseTexture(texturePath);
			hasTextureAssigned = false;
		}
	}
}
