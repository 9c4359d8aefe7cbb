using UnityEngine;
using Xunit;

public class HudTests : HostTest
{
	GameObject hud;
	PlayerControlByGUI control;

	void Play(params string[] alternates)
	{
		StartGame();
		ScreenManager.Instance.AddPersistentScreen("GameHUD");
		hud = ScreenManager.Instance.GetPersistentScreen("GameHUD");
		if (alternates.Length > 0)
		{
			Obj("Controls").SetActive(false);
			foreach (Transform t in Obj("AltControls").transform)
			{
				t.gameObject.SetActive(System.Array.IndexOf(alternates, t.name) >= 0);
			}
			Obj("AltControls").SetActive(true);
		}
		Host.Step(2);
		control = LevelData.Instance.GetPlayerObject().GetComponent<PlayerControlByGUI>();
	}

	GameObject Obj(string path)
	{
		return hud.transform.Find(path).gameObject;
	}

	void Drag(GameObject go, float x, float y)
	{
		UICamera.Drag(go, new Vector2(x, y));
		Host.Step();
	}

	static void Near(float x, float y, Vector3 v)
	{
		Assert.Equal(x, v.x, 3);
		Assert.Equal(y, v.y, 3);
	}

	[Theory]
	[InlineData(null, "Controls/Aim", "ButtonAim")]
	[InlineData("AimTemp", "AltControls/AimTemp", "ButtonAimTemp")]
	public void J27_AimStickStartsAimsCancelsAndFiresByTouchAndGamepad(string alternate, string group, string button)
	{
		Play(alternate == null ? new string[0] : new[] { alternate });
		GameObject stick = Obj(group + "/Stick/" + button);
		UISlicedSprite circle = Obj(group + "/SlicedSprite (aim_circle)").GetComponent<UISlicedSprite>();

		UICamera.Press(stick, true);
		Drag(stick, 20, 0);
		Assert.False(control.Aiming);
		Assert.Equal(Color.cyan, circle.color);
		Drag(stick, 40, 0);
		Assert.True(control.Aiming);
		Assert.Equal(Color.red, circle.color);
		Assert.Equal(0.3f / 0.7f, control.AimDir.x, 4);
		Drag(stick, -40, 0);
		Assert.True(control.Aiming);
		Drag(stick, -6, 0);
		Assert.False(control.Aiming);
		Assert.False(control.PostActivationAiming);
		Assert.Equal(Color.cyan, circle.color);

		Drag(stick, 0, 86);
		UICamera.Press(stick, false);
		Host.Step();
		Assert.Equal(1, control.Shots);
		Assert.False(control.CanAim);
		Assert.True(control.PostActivationAiming);
		Near(14, 86, stick.transform.localPosition);
		Assert.False(Obj(group + "/Stick/" + button + "/Knob").activeSelf);
		Host.Wait(1.1f);
		Assert.True(control.CanAim);
		Assert.Equal(Vector3.zero, stick.transform.localPosition);
		Assert.True(Obj(group + "/Stick/" + button + "/Knob").activeSelf);

		Host.SetAxis("RIGHT_THUMBSTICK_X", 0.65f);
		Host.Step();
		Assert.True(control.Aiming);
		Assert.Equal(0.5f, control.AimDir.x, 4);
		Host.SetButton("RIGHT_SHOULDER", true);
		Host.Step();
		Assert.Equal(2, control.Shots);
		Assert.False(control.Aiming);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BothSticksAreHeldAndDraggedAtOnce()
	{
		Play();
		GameObject aim = Obj("Controls/Aim/Stick/ButtonAim");
		GameObject move = Obj("Controls/Move/Stick/Joystick");
		UICamera.Press(aim, true);
		Drag(aim, 80, 0);
		UICamera.Press(move, true);
		Drag(move, 60, 30);
		Drag(aim, 5, 0);
		Drag(move, 0, 10);
		Assert.True(control.Aiming);
		Assert.Equal(Color.red, Obj("Controls/Aim/SlicedSprite (aim_circle)").GetComponent<UISlicedSprite>().color);
		Near(85, 0, aim.transform.localPosition);
		Near(60, 40, control.MoveDir);
		UICamera.Press(aim, false);
		Drag(move, 0, -20);
		Assert.Equal(1, control.Shots);
		Near(60, 20, control.MoveDir);
	}

	[Fact]
	public void AimIsCancelledWhileAimingIsNotAllowedAndTheWeaponLabelHidesInTutorials()
	{
		GameAttributes.Current["Tutorial"] = 1;
		Play();
		GameObject stick = Obj("Controls/Aim/Stick/ButtonAim");
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
		UICamera.Press(stick, true);
		Drag(stick, 150, 0);
		Assert.True(control.Aiming);
		Near(100, 0, stick.transform.localPosition);
		control.CanAim = false;
		Host.Step();
		Assert.False(control.Aiming);
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/Knob").activeSelf);
		UICamera.Press(stick, false);
		Host.Step();
		Assert.Equal(0, control.Shots);

		GameAttributes.Current["Tutorial"] = 0;
		Host.Step();
		Assert.True(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
		stick.GetComponent<ButtonAim>().ShouldShowEquipWeaponLabel = false;
		Host.Step();
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
	}

	[Theory]
	[InlineData(null, "Controls/Move", 1)]
	[InlineData("MoveTemp", "AltControls/MoveTemp", 0)]
	public void J28_MoveStickMovesJumpsDropsAndSetsMoveDirByTouchAndGamepad(string alternate, string group, int drops)
	{
		Play(alternate == null ? new string[0] : new[] { alternate });
		GameObject stick = Obj(group + "/Stick/Joystick");

		UICamera.Press(stick, true);
		Drag(stick, 60, 30);
		Assert.True(control.Moving);
		Assert.True(control.MoveRight);
		Near(60, 30, control.MoveDir);
		Near(60, 30, Obj(group + "/Stick/Joystick/ButtonJoystick").transform.localPosition);
		Assert.Equal(drops == 0, Obj(group + "/Stick/Joystick/hud_joystick_disk").activeSelf);
		Drag(stick, -60, 10);
		Assert.Equal(0, control.Jumps);
		Drag(stick, -60, 40);
		Assert.False(control.MoveRight);
		Assert.Equal(1, control.Jumps);
		Drag(stick, 60, -60);
		Assert.Equal(1, control.Jumps);
		Drag(stick, 10, 70);
		Assert.False(control.MoveRight);
		Assert.Equal(2, control.Jumps);
		Drag(stick, -10, -170);
		Assert.Equal(2, control.Jumps);
		Assert.Equal(drops, control.Drops);
		Near(0, -80, control.MoveDir);
		UICamera.Press(stick, false);
		Host.Step();
		Assert.False(control.Moving);
		Assert.Equal(Vector2.zero, control.MoveDir);

		Host.SetAxis("LEFT_THUMBSTICK_X", -1);
		Host.Step();
		Assert.True(control.Moving);
		Assert.False(control.MoveRight);
		Assert.Equal(new Vector2(-1, 0), control.MoveDir);
		Assert.Equal(new Vector3(-100, 0, 0), Obj(group + "/Stick/Joystick/ButtonJoystick").transform.localPosition);
		Host.SetAxis("LEFT_THUMBSTICK_X", 0.3f);
		Host.Step();
		Assert.False(control.Moving);
		Assert.Equal(Vector3.zero, Obj(group + "/Stick/Joystick/ButtonJoystick").transform.localPosition);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MoveStickWaitsForThePlayerAndHidesItsKnobWhileMovingIsNotAllowed()
	{
		StartGame();
		ScreenManager.Instance.AddPersistentScreen("GameHUD");
		hud = ScreenManager.Instance.GetPersistentScreen("GameHUD");
		Obj("Level").GetComponent<LevelData>().playerPrefab = null;
		Host.Step(2);
		GameObject stick = Obj("Controls/Move/Stick/Joystick");
		UICamera.Press(stick, true);
		Drag(stick, 60, 0);
		Assert.Equal(Vector3.zero, Obj("Controls/Move/Stick/Joystick/ButtonJoystick").transform.localPosition);

		GameObject player = (GameObject)Object.Instantiate(Resources.Load("Player"));
		LevelData.Instance.playerObject = player;
		Host.Step();
		control = player.GetComponent<PlayerControlByGUI>();
		control.CanMove = false;
		Host.Step();
		Assert.False(Obj("Controls/Move/Stick/Joystick/ButtonJoystick/Knob").activeSelf);
		UICamera.Press(stick, true);
		Drag(stick, 60, 0);
		Assert.False(control.Moving);
		control.CanMove = true;
		Host.Step();
		Assert.True(Obj("Controls/Move/Stick/Joystick/ButtonJoystick/Knob").activeSelf);
	}

	[Fact]
	public void J29_JumpMoveAndMoveJumpButtons()
	{
		Play();
		GameObject jump = Obj("Controls/ButtonJump");
		UICamera.Press(jump, true);
		Assert.Equal(1, control.Jumps);
		UICamera.Press(jump, false);
		UICamera.Click(jump);
		Assert.Equal(2, control.Jumps);

		Host.Reset();
		Play("ButtonMove", "ButtonMoveJump");
		Host.Wait(1);
		GameObject move = Obj("AltControls/ButtonMove");
		UICamera.Press(move, true);
		Drag(move, 30, 10);
		Drag(move, 20, 0);
		Assert.True(control.Moving);
		Near(50, 10, control.MoveDir);
		UICamera.Press(move, false);
		Assert.False(control.Moving);

		GameObject moveJump = Obj("AltControls/ButtonMoveJump");
		UICamera.Press(moveJump, true);
		Host.Step();
		Assert.False(control.Moving);
		Drag(moveJump, -60, 30);
		Assert.True(control.Moving);
		Assert.False(control.MoveRight);
		Drag(moveJump, 70, 50);
		Assert.Equal(1, control.Jumps);
		Drag(moveJump, 50, -70);
		Assert.True(control.MoveRight);
		UICamera.Press(moveJump, false);
		Host.Step();
		Assert.False(control.Moving);
		Assert.Equal(1, control.Jumps);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J30_BoostButtonTogglesTheBoostInventoryAndIsDimmedAndDeafWhileDisabled()
	{
		Play();
		GameObject button = Obj("Boosts/BoostSelectHudButton");
		GameObject inventory = Obj("Subscreens/BoostInventory");
		UICamera.Click(button);
		Assert.False(inventory.activeSelf);
		Host.Wait(1);
		Host.SetAxis("LEFT_THUMBSTICK_X", 1);
		Host.Step(2);
		UICamera.Click(button);
		Assert.False(inventory.activeSelf);
		Host.SetAxis("LEFT_THUMBSTICK_X", 0);
		Host.Step(2);
		UICamera.Click(button);
		Assert.True(inventory.activeSelf);
		Host.SetButton("BUTTON_Y", true);
		Host.Step();
		Host.SetButton("BUTTON_Y", false);
		Host.Step();
		Assert.False(inventory.activeSelf);

		ScreenManager.Instance.OpenPopup("BlockingUI", true, true, false, true);
		UICamera.Click(button);
		Assert.False(inventory.activeSelf);
		ScreenManager.Instance.ClosePopup();

		Object.Destroy(LevelData.Instance.GetPlayerObject());
		Host.Step(2);
		Assert.False(button.GetComponent<Collider>().enabled);
		Assert.All(button.GetComponentsInChildren<UISprite>(), s => Assert.Equal(0.25f, s.alpha));
		UICamera.Click(button);
		Assert.False(inventory.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(GameAttributes.ChampionshipType.kOff, false)]
	[InlineData(GameAttributes.ChampionshipType.kOn, true)]
	public void BoostButtonWorksOutsideTheCampaignOnlyInAChampionship(GameAttributes.ChampionshipType championship, bool opens)
	{
		GameAttributes.Current["Mode"] = (int)GameAttributes.ModeType.MP;
		GameAttributes.Current["Championship"] = (int)championship;
		Play();
		Host.Wait(1);
		UICamera.Click(Obj("Boosts/BoostSelectHudButton"));
		Assert.Equal(opens, Obj("Subscreens/BoostInventory").activeSelf);
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsEditor, "BUTTON_A", "BUTTON_B", "BUTTON_X", "DPAD_Y")]
	[InlineData(RuntimePlatform.OSXEditor, "BUTTON_A_OSX", "BUTTON_B_OSX", "BUTTON_X_OSX", "DPAD_Y_UP_OSX")]
	[InlineData(RuntimePlatform.IPhonePlayer, "buttonA", "buttonB", "buttonX", "dpadY")]
	public void J31_GamepadJumpsSwitchesWeaponPansTheCameraAndAnswersPopupsOnEachPlatform(RuntimePlatform platform, string a, string b, string x, string up)
	{
		Host.SetPlatform(platform);
		Play();
		EBGamepad.EBGamepadSnapShotData snapshot = new EBGamepad.EBGamepadSnapShotData { gamepadType = 2 };
		System.Action<string, float> hold = (name, value) =>
		{
			if (platform == RuntimePlatform.IPhonePlayer)
			{
				object boxed = snapshot;
				typeof(EBGamepad.EBGamepadSnapShotData).GetField(name).SetValue(boxed, value);
				EBGamepadDevice.Poll(snapshot = (EBGamepad.EBGamepadSnapShotData)boxed);
			}
			else if (name == "DPAD_Y")
			{
				Host.SetAxis(name, value);
			}
			else
			{
				Host.SetButton(name, value != 0);
			}
			Host.Step();
		};
		Host.Wait(1);
		Vector3 camera = Obj("MainCamera").transform.position;
		hold(up, 1);
		Host.Step(2);
		hold(up, 0);
		Assert.Equal(camera + new Vector3(0, 30, 0), Obj("MainCamera").transform.position);

		hold(a, 1);
		hold(a, 0);
		Assert.Equal(1, control.Jumps);
		hold(x, 1);
		Host.Step();
		hold(x, 0);
		hold(x, 1);
		Assert.Equal(2, control.GetComponent<Player>().weaponIndex);

		ConfirmationDialogUI.ButtonIds? answer = null;
		for (int i = 0; i < 2; i++)
		{
			ScreenManager.Instance.OpenPopup("PromoPopupUI", true, true, false, true).GetComponent<PromoPopupUI>().Init("", "", PromoPopupUI.ImageType.Weapon, null);
		}
		ScreenManager.Instance.Confirmation(false, "", "", "ID_UI_COMMON_YES", "ID_UI_COMMON_NO", id => answer = id, true);
		hold(a, 1);
		Assert.Equal(3, ScreenManager.Instance.GetPopupStack().Count);
		hold(a, 0);
		Assert.Equal(ConfirmationDialogUI.ButtonIds.Left, answer);
		hold(b, 1);
		Host.Wait(1);
		hold(b, 0);
		Host.Wait(1);
		Assert.Equal("PromoPopupUI", Assert.Single(ScreenManager.Instance.GetPopupStack()).name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EditorPlatformsReadAxesButtonsWithADeadZoneAndTheKeyboardMapOutsideVelbetrasControls()
	{
		StartGame();
		EBGamepad pad = EBGamepad.Instance;
		Assert.Equal(EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD, pad.GamepadType);
		Host.SetAxis("LEFT_TRIGGER", 0.15f);
		Host.SetButton("BUTTON_A", true);
		Host.Step();
		Assert.False(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_TRIGGER));
		Assert.Equal(0.15f, pad.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_TRIGGER));
		Host.SetAxis("LEFT_TRIGGER", -0.5f);
		Assert.True(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_TRIGGER));
		Host.SetAxis("LEFT_TRIGGER", 0.3f);
		Assert.True(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_TRIGGER));
		Host.SetButton("BUTTON_A", false);
		Host.Step();
		Assert.True(pad.ButtonReleased(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_A));

		Host.SetPlatform(RuntimePlatform.OSXEditor);
		Host.SetAxis("LEFT_THUMBSTICK_X_OSX", 0.5f);
		Host.SetButton("DPAD_Y_DOWN_OSX", true);
		Host.SetButton("DPAD_X_LEFT_OSX", true);
		Host.Step();
		Assert.Equal(new Vector2(0.5f, 0), VelbetraGamepad.Instance.GetMovement());
		Assert.Equal(new Vector2(-1, -1), VelbetraGamepad.Instance.GetCameraPan());

		pad.ToggleKeyboardGamepadType(true);
		Host.SetKey(KeyCode.LeftArrow, true);
		Host.SetKey(KeyCode.RightArrow, true);
		Host.SetKey(KeyCode.L, true);
		Host.Step();
		Assert.True(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_X));
		Assert.Equal(0f, pad.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_X));
		Assert.True(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.RIGHT_SHOULDER));
		Assert.False(pad.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X));
		Assert.False(VelbetraGamepad.Instance.FirePressed());
		Host.SetKey(KeyCode.L, false);
		Host.Step();
		Assert.True(pad.ButtonReleased(EBGamepad.EB_GAMEPAD_BUTTON.RIGHT_SHOULDER));
		pad.ToggleKeyboardGamepadType(false);
		Assert.Equal(EBGamepad.GAMEPAD_TYPE.NONE, pad.GamepadType);
	}

	[Fact]
	public void IPhoneSnapshotsDriveTheHudThroughEachGamepadType()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		Play();
		EBGamepad.EBGamepadSnapShotData basic = new EBGamepad.EBGamepadSnapShotData { gamepadType = 1, dpadX = 1, buttonA = 1, rightThumbstickX = 1 };
		EBGamepadDevice.Poll(basic);
		Host.Step();
		Assert.True(control.Moving);
		Assert.True(control.MoveRight);
		Assert.False(control.Aiming);
		Assert.Equal(1, control.Jumps);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 1 });
		Host.Step();
		Assert.True(EBGamepad.Instance.ButtonReleased(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_A));
		Assert.False(control.Moving);

		Host.Wait(1);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, dpadY = 1, leftThumbstickX = -0.5f, rightThumbstickY = 0.9f });
		Host.Step();
		Assert.Equal(new Vector2(-0.5f, 0), control.MoveDir);
		Assert.True(control.Aiming);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, rightThumbstickY = 0.9f, rightShoulder = 1 });
		Host.Step();
		Assert.Equal(1, control.Shots);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, buttonY = 1 });
		Host.Step();
		Assert.True(Obj("Subscreens/BoostInventory").activeSelf);

		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 0, rightShoulder = 1, dpadX = 1 });
		Assert.False(VelbetraGamepad.Instance.FirePressed());
		Assert.Equal(Vector2.zero, VelbetraGamepad.Instance.GetMovement());
		Assert.Empty(Host.Errors);
	}
}
