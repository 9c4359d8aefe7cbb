/*
 * Drives a HUD button that toggles the boost inventory subscreen, by touch click or by the gamepad
 * switch-boost press. It sets itself up only when OnPlayerReady runs in campaign or championship
 * mode, caching the player and every child UISprite; until then the Enabled setter does nothing.
 * Each frame Update enables the button while a player exists and disables it otherwise. Enabling
 * turns the collider on and the sprites to full alpha, and disabling greys them to 0.25.
 */
using UnityEngine;

public class BoostSelectHudButton : MonoBehaviour 
{
	private bool isDragging=false;
	private bool _enabled=false;
	private bool isInit=false;
	private bool _hasActiveBoost = true;

	private Player _myPlayer;
	private UISprite[] _childUiSprites;
	
	void Awake()
	{
		var listener = UIEventListener.Get(gameObject);
		listener.onClick+=HandleClick;
	}
	
	private void OnPlayerReady()
	{
		var mode = GameAttributes.GetMode(GameAttributes.GetValue(GameAttributes.AttributeType.Mode));
		var isChampionship = 
			GameAttributes.GetChampionshipMode(
				GameAttributes.GetValue(GameAttributes.AttributeType.Championship));

		if (!isInit && (mode == GameAttributes.ModeType.kCampaign
				|| isChampionship == GameAttributes.ChampionshipType.kOn))
		{
			Init();
			return;
		}
		
		// Setting true then false forces the collider off and the sprites to 0.25 alpha whatever
		// the prior state; before Init both sets are ignored.
		Enabled = true;
		Enabled = false;
	}

	private void Init ()
	{
		var playerObject = LevelData.Instance.GetPlayerObject();
		if (playerObject != null)
		{
			_myPlayer = playerObject.GetComponent<Player>();
		}			
		
		_childUiSprites = EB.Util.FindAllComponents<UISprite>(gameObject);

		isInit = true;
	}
	
	private void HandleClick(GameObject caller)
	{
		var cameraPanning = false;
		var cam = Camera.main.GetComponent<CameraController>();		
		if (cam != null)
		{
			cameraPanning = cam.IntroRunning;
		}
		
		// The click is dropped while dragging, while a popup is open, during the camera intro,
		// while disabled, or while the player is moving.
		if(isDragging
			|| ScreenManager.Instance.PopupOpen
			|| cameraPanning
			|| !Enabled
			|| _myPlayer.CurrentMove.Moving)return;
		
		GameHUD.Instance.ToggleSubscreen(HUDSubscreenManager.Subscreen.BoostInventory);
	}
	
	void Update ()
	{
		if ( _myPlayer )
		{
			Enabled = true;
			HasActiveBoost = _myPlayer.HasAnActiveBoost();
			
			// Seeing desyncs of input-state and UI-state, add in a failsafe where you can still toggle with Gamepad:
			//  localize to here, instead of in GameHUD where the AddHudListeners() call was going to become gameobject-death-order-dependant.
			if(VelbetraGamepad.Instance.SwitchBoostPressed())
			{
				HandleClick(gameObject);
			}
		}
		else
		{
			Enabled = false;
		}
	}

	private bool HasActiveBoost
	{
		set
		{
			if (value != _hasActiveBoost)
			{
				_hasActiveBoost = value;
			}
		}
	}

	bool Enabled
	{
		get
		{
			return _enabled;
		}
		set
		{
			if (!isInit)
			{
				return;
			}
			
			// Work is done only on a change, so calling this every frame from Update costs nothing
			// once the state is settled.
			if (value != _enabled)
			{
				collider.enabled = value;
				
				var alpha = value ? 1.0f : 0.25f;
				foreach (var sprite in _childUiSprites)
				{
					sprite.alpha = alpha;
				}
				_enabled = value;
			}
		}
	}
}
