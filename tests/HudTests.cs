/*
 * Plays a level with the touch HUD and checks how presses, drags and gamepad input reach the
 * player's control: aiming and firing, moving and jumping, off-screen markers, the boost button
 * and the button mapping on each platform. Play starts the game, adds the named HUD screen and
 * steps twice before storing the player's control and transform in fields. Obj, the control
 * assertions and the robot position therefore all depend on Play running first. Drag deltas
 * accumulate, as the stick offsets checked below show, and the Drag helper also steps one frame so
 * the control reacts.
 */
using UnityEngine;
using Xunit;

public class HudTests : HostTest
{
	/// <summary>
	/// Set by Play; null until it runs.
	/// </summary>
	GameObject hud;
	PlayerControlByGUI control;
	Transform robot;

	void Play(string view = "GameHUD")
	{
		StartGame();
		ScreenManager.Instance.AddPersistentScreen(view);
		hud = ScreenManager.Instance.GetPersistentScreen(view);
		Host.Step(2);
		control = LevelData.Instance.GetPlayerObject().GetComponent<PlayerControlByGUI>();
		robot = control.transform;
	}

	/// <summary>
	/// Counts live shots as the RangeWeapon components under the level.
	/// </summary>
	static RangeWeapon[] Shots()
	{
		return LevelData.Instance.GetComponentsInChildren<RangeWeapon>();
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

	/// <summary>
	/// Compares x and y to three decimal places and ignores z.
	/// </summary>
	static void Near(float x, float y, Vector3 v)
	{
		Assert.Equal(x, v.x, 3);
		Assert.Equal(y, v.y, 3);
	}

	[Theory]
	[InlineData("GameHUD", "Controls/Aim", "ButtonAim")]
	[InlineData("GameHUDAlt", "AltControls/AimTemp", "ButtonAimTemp")]
	public void J27_AimStickStartsAimsCancelsAndFiresByTouchAndGamepad(string view, string group, string button)
	{
		Play(view);
		GameObject stick = Obj(group + "/Stick/" + button);
		UISlicedSprite circle = Obj(group + "/SlicedSprite (aim_circle)").GetComponent<UISlicedSprite>();

		// The stick's offset is the sum of the drag deltas. An offset of 20 does not start aiming,
		// 60 aims, going back to 20 still aims, and 14 cancels.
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

		// Adding (0,86) gives (14,86). Releasing there fires one shot, placed 500/30 along the
		// normalised (14,86) from x -200.
		Drag(stick, 0, 86);
		UICamera.Press(stick, false);
		Host.Step();
		RangeWeapon shot = Assert.Single(Shots());
		Vector3 flown = new Vector3(14, 86, 0).normalized * (500 / 30f);
		Near(flown.x - 200, flown.y, shot.transform.position);
		// After firing, aiming is blocked and the stick stays where it was with its knob hidden,
		// until 1.1 seconds have passed.
		Assert.False(control.CanAim);
		Assert.True(control.PostActivationAiming);
		Near(14, 86, stick.transform.localPosition);
		Assert.False(Obj(group + "/Stick/" + button + "/Knob").activeSelf);
		Host.Wait(1.1f);
		Assert.True(control.CanAim);
		Assert.Equal(Vector3.zero, stick.transform.localPosition);
		Assert.True(Obj(group + "/Stick/" + button + "/Knob").activeSelf);

		// The gamepad's right stick aims, and the right shoulder fires straight right at 500.
		// After 0.8 seconds only that second shot is left.
		Host.SetAxis("RIGHT_THUMBSTICK_X", 0.65f);
		Host.Step();
		Assert.True(control.Aiming);
		Assert.Equal(0.5f, control.AimDir.x, 4);
		Host.SetButton("RIGHT_SHOULDER", true);
		Host.Step();
		Assert.Equal(2, Shots().Length);
		Assert.Equal(new Vector3(500, 0, 0), Shots()[1].velocity);
		Assert.False(control.Aiming);
		Host.Wait(0.8f);
		Assert.Equal(new Vector3(500, 0, 0), Assert.Single(Shots()).velocity);

		Host.SetAxis("RIGHT_THUMBSTICK_X", 0);
		Host.SetButton("RIGHT_SHOULDER", false);
		Host.Wait(0.5f);
		UICamera.Press(stick, true);
		Host.Step();
		// With the minimum activation deflection at 0, dragging 40 and back to 0 keeps aiming with
		// a zero direction.
		Tuning.Instance.Control_MinPowerActivationDeflection = 0f;
		Drag(stick, 40, 0);
		Drag(stick, -40, 0);
		Assert.True(control.Aiming);
		Assert.Equal(Vector3.zero, control.AimDir);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BothSticksAreHeldAndDraggedAtOnce()
	{
		Play();
		GameObject aim = Obj("Controls/Aim/Stick/ButtonAim");
		GameObject move = Obj("Controls/Move/Stick/Joystick");
		// Both sticks are held at once. Aim offsets 80+5 give 85, and move offsets (60,30)+(0,10)
		// give (60,40). Releasing aim fires one shot while the move stick keeps working, so
		// (60,40)+(0,-20) gives (60,20).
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
		Assert.Single(Shots());
		Near(60, 20, control.MoveDir);
	}

	[Fact]
	public void AimIsCancelledWhileAimingIsNotAllowedAndTheWeaponLabelHidesInTutorials()
	{
		// Tutorial mode hides the equip-weapon label. Setting it back to 0 shows the label again,
		// unless ShouldShowEquipWeaponLabel is turned off.
		GameAttributes.Current["Tutorial"] = 1;
		Play();
		GameObject stick = Obj("Controls/Aim/Stick/ButtonAim");
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
		UICamera.Press(stick, true);
		Drag(stick, 150, 0);
		Assert.True(control.Aiming);
		// A drag of 150 is clamped to 100.
		Near(100, 0, stick.transform.localPosition);
		// Forbidding aim mid-drag cancels aiming and hides the knob, so the release fires nothing.
		control.CanAim = false;
		Host.Step();
		Assert.False(control.Aiming);
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/Knob").activeSelf);
		UICamera.Press(stick, false);
		Host.Step();
		Assert.Empty(Shots());

		GameAttributes.Current["Tutorial"] = 0;
		Host.Step();
		Assert.True(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
		stick.GetComponent<ButtonAim>().ShouldShowEquipWeaponLabel = false;
		Host.Step();
		Assert.False(Obj("Controls/Aim/Stick/ButtonAim/EquipWeaponLabel").activeSelf);
	}

	[Theory]
	[InlineData("GameHUD", "Controls/Move", true)]
	[InlineData("GameHUDAlt", "AltControls/MoveTemp", false)]
	public void J28_MoveStickMovesJumpsDropsAndSetsMoveDirByTouchAndGamepad(string view, string group, bool drops)
	{
		Play(view);
		GameObject stick = Obj(group + "/Stick/Joystick");

		UICamera.Press(stick, true);
		// Offsets accumulate. (60,30) moves right, and after one step the robot is at x -195.
		// Adding (-60,10) gives (0,40), which keeps the robot on the ground.
		Drag(stick, 60, 30);
		Assert.True(control.Moving);
		Assert.True(control.MoveRight);
		Near(-195, 0, robot.position);
		Near(60, 30, control.MoveDir);
		Near(60, 30, Obj(group + "/Stick/Joystick/ButtonJoystick").transform.localPosition);
		Assert.Equal(!drops, Obj(group + "/Stick/Joystick/hud_joystick_disk").activeSelf);
		Drag(stick, -60, 10);
		Assert.Equal(0f, robot.position.y);
		// (0,80) jumps and stops moving. After a second the robot lands at the same x.
		Drag(stick, 0, 40);
		Host.Step();
		Assert.False(control.Moving);
		float x = robot.position.x;
		Assert.True(robot.position.y > 0);
		Host.Wait(1);
		Near(x, 0, robot.position);
		// Going down to (0,20) and back up to (0,80) jumps again. Then (0,-80) brings the robot to
		// the ground at once, but only where drops is true.
		Drag(stick, 0, -60);
		Drag(stick, 0, 60);
		Assert.True(robot.position.y > 0);
		Drag(stick, 0, -160);
		Assert.Equal(drops, robot.position.y == 0);
		Near(0, -80, control.MoveDir);
		UICamera.Press(stick, false);
		Host.Step();
		Assert.False(control.Moving);
		Assert.Equal(Vector2.zero, control.MoveDir);

		// A full left thumbstick moves the robot 5 units a step and shows the knob at (-100,0). A
		// value of 0.3 does not move the robot, and the knob recentres.
		Host.SetAxis("LEFT_THUMBSTICK_X", -1);
		Host.Step();
		x = robot.position.x;
		Host.Step();
		Assert.True(control.Moving);
		Assert.Equal(x - 5, robot.position.x, 3);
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
		// Without a player prefab no player exists, so dragging the move stick leaves its knob
		// centred.
		Obj("Level").GetComponent<LevelData>().playerPrefab = null;
		Host.Step(2);
		GameObject stick = Obj("Controls/Move/Stick/Joystick");
		UICamera.Press(stick, true);
		Drag(stick, 60, 0);
		Assert.Equal(Vector3.zero, Obj("Controls/Move/Stick/Joystick/ButtonJoystick").transform.localPosition);

		// A player added later is picked up after one step. Setting CanMove to false hides the
		// knob and blocks moving until it is set back.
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
		// A quick press and release jumps, and five steps later the robot is airborne. It is back
		// on the ground 0.65 seconds after the click.
		UICamera.Press(jump, true);
		UICamera.Press(jump, false);
		Host.Step(5);
		Assert.True(robot.position.y > 0);
		UICamera.Click(jump);
		Host.Wait(0.65f);
		Assert.Equal(0f, robot.position.y);

		Host.Reset();
		Play("GameHUDAlt");
		Host.Wait(1);
		GameObject move = Obj("AltControls/ButtonMove");
		UICamera.Press(move, true);
		// These drags don't step, yet MoveDir already holds the summed (50,10). After half a
		// second the robot is at x -125, and releasing stops moving at once.
		UICamera.Drag(move, new Vector2(30, 10));
		UICamera.Drag(move, new Vector2(20, 0));
		Near(50, 10, control.MoveDir);
		Host.Wait(0.5f);
		Assert.True(control.Moving);
		Assert.Equal(-125, robot.position.x, 3);
		UICamera.Press(move, false);
		Assert.False(control.Moving);

		GameObject moveJump = Obj("AltControls/ButtonMoveJump");
		// Pressing the move-jump button alone doesn't move the robot, and (-60,30) moves it left.
		// Adding (70,50) gives (10,80), which jumps instead of moving. Adding (50,-70) gives
		// (60,10), facing right again.
		UICamera.Press(moveJump, true);
		Host.Step();
		Assert.False(control.Moving);
		Drag(moveJump, -60, 30);
		Assert.True(control.Moving);
		Assert.False(control.MoveRight);
		Drag(moveJump, 70, 50);
		Host.Step();
		Assert.False(control.Moving);
		Assert.True(robot.position.y > 0);
		Drag(moveJump, 50, -70);
		Assert.True(control.MoveRight);
		UICamera.Press(moveJump, false);
		Host.Wait(1);
		Assert.False(control.Moving);
		Assert.Equal(0f, robot.position.y);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void J40_AFiredProjectileOffScreenGetsAnEdgeMarkerUntilItLeavesTheLevel()
	{
		Play();
		Host.Wait(1);
		GameObject stick = Obj("Controls/Aim/Stick/ButtonAim");
		// A full right drag fires a shot that starts on screen, so no marker is drawn until it has
		// flown off after 1.5 seconds.
		UICamera.Press(stick, true);
		Drag(stick, 100, 0);
		UICamera.Press(stick, false);
		Host.Step();
		RangeWeapon shot = Assert.Single(Shots());
		Assert.Empty(Graphics.calls);
		Host.Wait(1.5f);
		Graphics.DrawCall call = Assert.Single(Graphics.calls);
		// The marker draws with queue 5000 while the loaded material asset still reports 2000, so
		// the change isn't made on the shared asset.
		Assert.Equal(5000, call.material.renderQueue);
		Assert.Equal(2000, Resources.Load<Material>("Materials/offscreenIndicatorMaterial").renderQueue);
		Assert.Same(Obj("MainCamera").GetComponent<Camera>(), call.camera);
		Assert.Equal(LayerMask.NameToLayer("GUI"), call.layer);
		Assert.Equal(new Vector3(-1, -0.5f, 0), call.mesh.vertices[0]);
		// The marker sits on the screen edge at x ±480 or y 320, rotated toward the shot.
		// (-600,100) gives (-480,100) at 180 degrees, and the corner (-600,400) gives (-480,320)
		// at 135.
		Marker(480, 0, 0);
		shot.transform.position = new Vector3(-600, 100, 0);
		Host.Step();
		Marker(-480, 100, 180);
		shot.transform.position = new Vector3(-600, 400, 0);
		Host.Step();
		Marker(-480, 320, 135);
		shot.transform.position = new Vector3(600, 400, 0);
		Host.Step();
		Marker(480, 320, 45);
		shot.transform.position = new Vector3(100, 400, 0);
		Host.Step();
		Marker(100, 320, 90);

		// At x 990 the shot leaves the level and is removed within two steps, taking the marker
		// with it.
		shot.transform.position = new Vector3(990, 0, 0);
		Host.Step(2);
		Assert.Empty(Shots());
		Assert.Empty(Graphics.calls);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Checks the single draw: the translation from the last column, a depth of -15, a scale of 48
	/// as the length of the first column, and the rotation from atan2 of that column in degrees,
	/// shifted into 0 to 360. For example, m00 -48 and m10 0 give 180.
	/// </summary>
	static void Marker(float x, float y, float angle)
	{
		Matrix4x4 m = Assert.Single(Graphics.calls).matrix;
		Assert.Equal(x, m.m03, 3);
		Assert.Equal(y, m.m13, 3);
		Assert.Equal(-15f, m.m23, 3);
		Assert.Equal(48f, (float)System.Math.Sqrt(m.m00 * m.m00 + m.m10 * m.m10), 3);
		Assert.Equal(angle, (System.Math.Atan2(m.m10, m.m00) * 180 / System.Math.PI + 360) % 360, 2);
	}

	[Fact]
	public void J30_BoostButtonTogglesTheBoostInventoryAndIsDimmedAndDeafWhileDisabled()
	{
		Play();
		GameObject button = Obj("Boosts/BoostSelectHudButton");
		GameObject inventory = Obj("Subscreens/BoostInventory");
		// Right after the start the button doesn't open the inventory, nor while the robot is
		// moving. Once the robot has stopped it does, and pressing and releasing Y closes it.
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

		// A blocking popup swallows the click.
		ScreenManager.Instance.OpenPopup("BlockingUI", true, true, false, true);
		UICamera.Click(button);
		Assert.False(inventory.activeSelf);
		ScreenManager.Instance.ClosePopup();

		// Without a player the button's collider is disabled, every sprite drops to alpha 0.25,
		// and clicks do nothing.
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
		// In multiplayer mode the inventory opens only when a championship is on.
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
		// Each call sets one input and steps once. The snapshot is kept between calls, so earlier
		// iPhone inputs stay held.
		System.Action<string, float> hold = (name, value) =>
		{
			if (platform == RuntimePlatform.IPhonePlayer)
			{
				// The struct is boxed before reflection sets the field, because SetValue on an
				// unboxed struct would change only a temporary copy. The boxed value is copied
				// back into snapshot and then polled.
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
		// Holding up for three steps pans the camera up by 30.
		hold(up, 1);
		Host.Step(2);
		hold(up, 0);
		Assert.Equal(camera + new Vector3(0, 30, 0), Obj("MainCamera").transform.position);

		hold(a, 1);
		hold(a, 0);
		Assert.True(robot.position.y > 0);
		// Pressing X, stepping, releasing and pressing again leaves weapon index 2.
		hold(x, 1);
		Host.Step();
		hold(x, 0);
		hold(x, 1);
		Assert.Equal(2, control.GetComponent<Player>().weaponIndex);

		ConfirmationDialogUI.ButtonIds? answer = null;
		// Two promo popups sit under a confirmation. A answers only on release, picking Left.
		// Holding and then releasing B closes one of the remaining two promos.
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
		// A trigger at 0.15 reports its value but doesn't count as pressed. Values of -0.5 and 0.3
		// count as pressed at once, without a step.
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

		// On OSX, movement comes from the thumbstick axis and pan from the down and left d-pad
		// buttons, giving (-1,-1).
		Host.SetPlatform(RuntimePlatform.OSXEditor);
		Host.SetAxis("LEFT_THUMBSTICK_X_OSX", 0.5f);
		Host.SetButton("DPAD_Y_DOWN_OSX", true);
		Host.SetButton("DPAD_X_LEFT_OSX", true);
		Host.Step();
		Assert.Equal(new Vector2(0.5f, 0), VelbetraGamepad.Instance.GetMovement());
		Assert.Equal(new Vector2(-1, -1), VelbetraGamepad.Instance.GetCameraPan());

		// With the keyboard map on, left and right arrows together press DPAD_X with value 0, and
		// L presses the right shoulder, which VelbetraGamepad doesn't report as fire. Turning the
		// map off leaves no gamepad type.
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
		// With type 1 snapshots, the d-pad moves right, A jumps and the right thumbstick doesn't
		// aim. An empty snapshot releases A and stops the movement.
		EBGamepad.EBGamepadSnapShotData basic = new EBGamepad.EBGamepadSnapShotData { gamepadType = 1, dpadX = 1, buttonA = 1, rightThumbstickX = 1 };
		EBGamepadDevice.Poll(basic);
		Host.Step();
		Assert.True(control.Moving);
		Assert.True(control.MoveRight);
		Assert.False(control.Aiming);
		Assert.True(robot.position.y > 0);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 1 });
		Host.Step();
		Assert.True(EBGamepad.Instance.ButtonReleased(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_A));
		Assert.False(control.Moving);

		Host.Wait(1);
		// With type 2 snapshots, the left thumbstick sets MoveDir, the right thumbstick aims, the
		// right shoulder fires and Y opens the boost inventory.
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, dpadY = 1, leftThumbstickX = -0.5f, rightThumbstickY = 0.9f });
		Host.Step();
		Assert.Equal(new Vector2(-0.5f, 0), control.MoveDir);
		Assert.True(control.Aiming);
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, rightThumbstickY = 0.9f, rightShoulder = 1 });
		Host.Step();
		Assert.Single(Shots());
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 2, buttonY = 1 });
		Host.Step();
		Assert.True(Obj("Subscreens/BoostInventory").activeSelf);

		// Type 0 gives no fire and no movement, read straight after polling.
		EBGamepadDevice.Poll(new EBGamepad.EBGamepadSnapShotData { gamepadType = 0, rightShoulder = 1, dpadX = 1 });
		Assert.False(VelbetraGamepad.Instance.FirePressed());
		Assert.Equal(Vector2.zero, VelbetraGamepad.Instance.GetMovement());
		Assert.Empty(Host.Errors);
	}
}
