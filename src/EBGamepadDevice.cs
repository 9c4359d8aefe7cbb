// Stand-in for the gamepad's native device layer: the host hands it each polled snapshot.
public class EBGamepadDevice : EBGamepad
{
	protected override void Awake()
	{
		base.Awake();
		if (SimulateExtendedGamepad)
		{
			mGamepadType = GAMEPAD_TYPE.EXTENDED_GAMEPAD;
		}
	}

	public static void Poll(EBGamepadSnapShotData snapshot)
	{
		EBGamepadDevice device = (EBGamepadDevice)Instance;
		device.mEBGamepadData[1] = device.mEBGamepadData[0];
		device.mEBGamepadData[0] = snapshot;
		device.mGamepadType = (GAMEPAD_TYPE)(int)snapshot.gamepadType;
	}
}
