/*
 * Promotion popup with a title, a description, either a weapon or a parts image, and a robot head
 * and face built from atlas textures. OnAwake loads the default face part to get its face atlas,
 * and OnStart builds the head and face images from the texture name fields. The opener calls Init
 * to set the labels, the OK handler, the image choice and a callback. Closing by back or OK
 * records the button in _action, and when the outro finishes that value is passed to the callback.
 */
using UnityEngine;
using SmoothMoves;

public class PromoPopupUI : PopupScript 
{
	public enum ButtonIds
	{
	    Back	= 0,
	    Ok,
	}
	
	public enum ImageType
	{
		Robot = 0,
		Weapon = 1
	}

	public 	string					weaponTexturePath		=	"weapon_ui/UI_weapon_minigun";

	public 	string					headTextureName;
	public 	string					faceTextureName;
	public 	TextureAtlas			headAtlas;
	public 	TextureAtlas			faceAtlas;			//	relevant for the promotion of additional CACs

	/// <summary>
	/// Taken from the default face prefab and used for the face image in place of faceAtlas.
	/// </summary>
	private	TextureAtlas			loadedFaceAtlas;
	
	public 	EB.Action<ButtonIds>	_callback;
	private ButtonIds				_action;

	protected override void OnAwake()
	{
		CharacterDB.MetaData		m	=	CharacterDB.GetDefaultPart((int)CharacterDB.Category.Face);
		GameObject faceGO	=	EB.Assets.Load(m.assetPrefabPath) as GameObject;
		CharacterData cd		=	faceGO.GetComponent<CharacterData>();
		// If the prefab has no CharacterData, this stays null.
		if (cd != null) { loadedFaceAtlas = cd.FaceAtlas; }		
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		InitHead(headTextureName, faceTextureName);

		//Trigger widget
		EB.Sequence.Component.Activate(gameObject, typeof(PromoPopupUI).Name, typeof(SequenceEvent_OnScreenOpened));
	}

	void Update ()
	{

	}
	
	public void Init(string titleString, string descString, ImageType img, EB.Action<ButtonIds> callback)
	{
		EB.UIUtils.SetLabelContents(this.gameObject, "LabelPopupTitle", titleString);
		EB.UIUtils.SetLabelContents(this.gameObject, "LabelDescription", descString);

		GameObject go = EB.Util.GetObjectExactMatch(this.gameObject, "ButtonOK");
		EB.Util.FindComponent<ButtonScript>(go).onButtonClick += OnOk;

		GameObject weaponTextureGO	=	EB.Util.GetObjectExactMatch(this.gameObject, "WeaponTexture");
		if (weaponTextureGO != null)
		{
			// Weapon shows the weapon texture; any other ImageType, such as Robot, shows the parts
			// texture.
			NGUITools.SetActive(weaponTextureGO, img==ImageType.Weapon);
		}

		GameObject partsTextureGO	=	EB.Util.GetObjectExactMatch(this.gameObject, "PartsTexture");
		if (partsTextureGO != null)
		{
			NGUITools.SetActive(partsTextureGO, img!=ImageType.Weapon);
		}

		_callback = callback;
	}


	protected override  void OnTransitionOutComplete()
	{
		base.OnTransitionOutComplete();
		if (_callback != null)
		{
			// Receives whichever button OnClose or OnOk recorded last; if neither ran, the enum
			// default Back (0).
			_callback(_action);
		}

		//Trigger widget
		EB.Sequence.Component.Activate(gameObject, typeof(PromoPopupUI).Name, typeof(SequenceEvent_OnScreenClosed));
	}
	
	protected override void OnClose()
	{
		// This is the back path, so it records Back before closing.
		_action = ButtonIds.Back;
		base.OnClose();
	}

	void OnOk( GameObject caller)
    {
        _action = ButtonIds.Ok;
        // Calls base.OnClose directly, skipping this class's override so that Ok is not
        // overwritten with Back.
        base.OnClose();
	}

	void InitHead(string headTexture, string faceTexture)
	{
		GameObject robotImage = EB.Util.GetObjectExactMatch(gameObject, "RobotFace");

		if (!string.IsNullOrEmpty(headTexture))
		{
			// Copies the atlas material so that changing the shader does not alter the atlas's
			// shared material.
			Material headMat = new Material(headAtlas.material);
			headMat.shader = Shader.Find("Unlit/Transparent Colored");
			UITexture headSpriteTex = EB.Util.GetObjectExactMatch(robotImage, "Texture").GetComponent<UITexture>();
			headSpriteTex.material = headMat;
			string headTextureGuid = headAtlas.GetTextureGUIDFromName(headTexture);
			int headTextureIndex = headAtlas.GetTextureIndex(headTextureGuid);
			// Looks up the texture by name, then GUID, then index, then the atlas's UV rect, and
			// shows only that region of the atlas.
			Rect headTexUvs = headAtlas.uvs[headTextureIndex];
			headSpriteTex.uvRect = headTexUvs;
			headSpriteTex.transform.localScale = new Vector3(122.5f, 122.5f, 0f);			
		}

		if (!string.IsNullOrEmpty(faceTexture))
		{
			Material faceMat = new Material(loadedFaceAtlas.material);
			faceMat.shader = Shader.Find("Unlit/Transparent Colored");
			UITexture faceSpriteTex = EB.Util.GetObjectExactMatch(robotImage, "Texture2").GetComponent<UITexture>();
			faceSpriteTex.material = faceMat;
			string faceTextureGuid = loadedFaceAtlas.GetTextureGUIDFromName(faceTexture);
			int faceTextureIndex = loadedFaceAtlas.GetTextureIndex(faceTextureGuid);
			Rect faceTexUvs = loadedFaceAtlas.uvs[faceTextureIndex];
			faceSpriteTex.uvRect = faceTexUvs;
			faceSpriteTex.transform.localScale = new Vector3(100f, 78f, 0f);
			// Adds to the current position, so each call to InitHead shifts the face by another
			// (-6, -6).
			faceSpriteTex.transform.localPosition += new Vector3(-6f, -6f, 0f);
		}
	}
}
