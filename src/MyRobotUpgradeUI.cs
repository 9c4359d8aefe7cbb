/*
 * Shows the local player's robot parts as child items named "CacItem0", "CacItem1" and so on, and
 * opens an upgrade popup for the item whose upgrade button is clicked. Start wires the back button
 * and each item's upgrade button, fills each item's art from the player's recipe, then raises the
 * screen-opened sequence event. RefreshPartsData repeats only the art fill. Both click handlers
 * are gated by _enableInput, and OnBack acts only after SetParentScreen has supplied a parent.
 */
using UnityEngine;

public class MyRobotUpgradeUI : MonoBehaviour
{
	MyRobotUI		parentScreen;
	/// <summary>
	/// Starts true, so clicks work until EnableInput(false) is called.
	/// </summary>
	bool			_enableInput = true;


	public	void	
	SetParentScreen(MyRobotUI parentScreen)
	{
		this.parentScreen = parentScreen;
	}

	public	void	
	RefreshPartsData()
	{
		CharacterDB.Recipe	r	=	CharacterManager.Instance.LocalPlayer.recipe;
		for (int i = 0; i < r.parts.Length; ++i)
		{
			GameObject			cacItemGO	=	EB.Util.GetObjectExactMatch(this.gameObject, "CacItem" + i);
			CacUiItem			cacUiItem	=	cacItemGO.GetComponent<CacUiItem>();
			// The item index doubles as the part category, so "CacItem2" shows the part of
			// (CharacterDB.Category)2.
			cacUiItem.metaData = CharacterDB.GetMetaData(r.GetPart((CharacterDB.Category)i));
			cacUiItem.UpdateArt();
		}
	}

	public	void 
	EnableInput ( bool enable )
	{
		_enableInput = enable;
	}

	void 
	Start ()
	{
		//	add back button subscription
		GameObject		backButton	=	EB.Util.GetObjectExactMatch(this.gameObject, "BackButton");
		ButtonScript	bSc		=	EB.Util.FindComponent<ButtonScript>(backButton);
		bSc.onButtonClick += OnBack;

		//	init CAC items
		CharacterDB.Recipe			r	=	CharacterManager.Instance.LocalPlayer.recipe;
		for (int i = 0; i < r.parts.Length; ++i)
		{
			GameObject			cacItemGO	=	EB.Util.GetObjectExactMatch(this.gameObject, "CacItem" + i);
			if (cacItemGO != null)
			{
				CacUiItem			cacUiItem	=	cacItemGO.GetComponent<CacUiItem>();
				if (cacUiItem != null)
				{
					cacUiItem.metaData = CharacterDB.GetMetaData(r.GetPart((CharacterDB.Category)i));
					cacUiItem.UpdateArt();
					
					// Start runs once per component, so each upgrade button gets one subscription.
					cacUiItem.upgradeButton.onButtonClick += OnUpgrade;
				}
			}
		}

		//Trigger widget
		EB.Sequence.Component.Activate(gameObject, typeof(MyRobotUpgradeUI).Name, typeof(SequenceEvent_OnScreenOpened));
		ScreenManager.Instance.EnableTransitionBlocker(false);
	}

	void 
	OnBack ( GameObject caller )
	{
		if (_enableInput && parentScreen != null)
		{
			// Tells the parent before dropping the reference, so a second OnBack does nothing.
			parentScreen.OnSubscreenClose();
			parentScreen = null;
			ScreenManager.Instance.ClosePopup();
			
			//Trigger widget
			EB.Sequence.Component.Activate(gameObject, typeof(MyRobotUpgradeUI).Name, typeof(SequenceEvent_OnScreenClosed));
		}
	}

	void 
	OnUpgrade ( GameObject caller )
	{
		if (_enableInput)
		{
			// The caller is the clicked button, so the search walks up its parents to the owning
			// item.
			CacUiItem			cacUiItem	=	EB.Util.FindComponentUpwards<CacUiItem>(caller);
			if (cacUiItem != null)
			{
				UITexture			t			=	EB.Util.FindComponent<UITexture>(cacUiItem.gameObject);
				GameObject			go			=	ScreenManager.Instance.OpenPopup("UpgradeUI", true, true, false, true);
				UpgradeUI			upgradeUI	=	EB.Util.FindComponent<UpgradeUI>(go);
				upgradeUI.SetParameters(cacUiItem.metaData);
				// Gives the upgrade popup this screen's object as its parent.
				upgradeUI.parentScreen	=	this.gameObject;
			}
		}
	}

}
