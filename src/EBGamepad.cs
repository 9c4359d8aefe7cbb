/*
 * Gives one button-and-axis query interface over input sources chosen by Application.platform:
 * Input Manager entries in the Windows editor, suffixed entries or a keyboard mapping in the OSX
 * editor, and a two-slot snapshot buffer on iPhone. ButtonPressed, ButtonReleased and ButtonValue
 * each branch by platform and then by button kind, comparing analog reads against a dead zone. On
 * iPhone they read mEBGamepadData through GetGamepadButtonValue, where slot 0 is current and slot
 * 1 is previous. Any other platform reports not pressed and a value of 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class EBGamepad : MonoBehaviour
{
    /// <summary>
    /// One polled gamepad state; every field is a float, so digital buttons and analog axes share
    /// one form, and any non-zero value counts as pressed in GetGamepadButtonPressed.
    /// </summary>
    public struct EBGamepadSnapShotData
    {
        public float dpadX;
        public float dpadY;

        public float buttonA;
        public float buttonB;
        public float buttonX;
        public float buttonY;

        public float leftShoulder;
        public float rightShoulder;

        public float paused;

        public float gamepadType;

        public float leftThumbstickX;
        public float leftThumbstickY;

        public float rightThumbstickX;
        public float rightThumbstickY;

        public float leftTrigger;
        public float rightTrigger;
    }

    /// <summary>
    /// In the editor branches the member names double as Input Manager entry names, with "_OSX"
    /// appended on OSX, so renaming a member changes which input entry is read.
    /// </summary>
    public enum EB_GAMEPAD_BUTTON
    {
        DPAD_X,
        DPAD_Y,
        BUTTON_A,
        BUTTON_B,
        BUTTON_X,
        BUTTON_Y,
        LEFT_SHOULDER,
        RIGHT_SHOULDER,
        LEFT_THUMBSTICK_X,
        LEFT_THUMBSTICK_Y,
        RIGHT_THUMBSTICK_X,
        RIGHT_THUMBSTICK_Y,
        LEFT_TRIGGER,
        RIGHT_TRIGGER,
        BUTTON_PAUSE
    }

    /// <summary>
    /// In the shown code only KEYBOARD changes behaviour, moving the OSX editor paths onto keyboard
    /// keys.
    /// </summary>
    public enum GAMEPAD_TYPE
    {
        NONE,
        GAMEPAD,
        EXTENDED_GAMEPAD,
        KEYBOARD
    }

    /// <summary>
    /// Read only in the OSX editor while mGamepadType is KEYBOARD. Buttons mapped to KeyCode.None
    /// always read as not pressed and not released there, and the D-pad entries are bypassed in
    /// favour of the arrow keys.
    /// </summary>
    public readonly Dictionary<EB_GAMEPAD_BUTTON, KeyCode> GamepadKeyboardMap = new Dictionary<EB_GAMEPAD_BUTTON, KeyCode>()
    {
        { EB_GAMEPAD_BUTTON.DPAD_X, KeyCode.None }, //RightArrow / LeftArrow
        { EB_GAMEPAD_BUTTON.DPAD_Y, KeyCode.None }, //UpArrow / DownArrow
        { EB_GAMEPAD_BUTTON.BUTTON_A, KeyCode.A },
        { EB_GAMEPAD_BUTTON.BUTTON_B, KeyCode.B },
        { EB_GAMEPAD_BUTTON.BUTTON_X, KeyCode.X },
        { EB_GAMEPAD_BUTTON.BUTTON_Y, KeyCode.Y },
        { EB_GAMEPAD_BUTTON.LEFT_SHOULDER, KeyCode.K },
        { EB_GAMEPAD_BUTTON.RIGHT_SHOULDER, KeyCode.L },
        { EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X, KeyCode.None },
        { EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y, KeyCode.None },
        { EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X, KeyCode.None },
        { EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y, KeyCode.None },
        { EB_GAMEPAD_BUTTON.LEFT_TRIGGER, KeyCode.I },
        { EB_GAMEPAD_BUTTON.RIGHT_TRIGGER, KeyCode.O },
        { EB_GAMEPAD_BUTTON.BUTTON_PAUSE, KeyCode.P }
    };

    /// <summary>
    /// Axis magnitudes at or below 0.2 count as not pressed; the absolute value is compared, so a
    /// stick at -0.3 counts while a trigger at 0.15 does not. It applies only to ButtonPressed in
    /// the editor branches, not to raw values.
    /// </summary>
    private const float XBOX_CONTROLLER_DEAD_ZONE = 0.2f;

    //this logic is needed because if we have only 1 snapshot, it leaves an extra frame for a button press after the button has been released.
    //this occurs due to the polling software running at a different frequency than Unity, so there's always a skew between when a button is polled
    //having a second snapshot allows us to instantly know if a button is up/down(pressed)
    //like so -> (release)= [SB-down]-down-[SB-up]-[SB-up]- <-(press) [SB-up]-[SB-down]-down-down-down
    private const int SNAPSHOT_BUFFER_SIZE = 2;
    /// <summary>
    /// After Awake this holds SNAPSHOT_BUFFER_SIZE entries; GetGamepadButtonValue treats index 0 as
    /// the current snapshot and index 1 as the previous one.
    /// </summary>
    protected List<EBGamepadSnapShotData> mEBGamepadData = new List<EBGamepadSnapShotData>(SNAPSHOT_BUFFER_SIZE);
    /// <summary>
    /// OnGUI reads the paused value at this index.
    /// </summary>
    protected int mCurrentSnapshotIndex;
    protected EBGamepad.GAMEPAD_TYPE mGamepadType;
	
    public bool SimulateExtendedGamepad = true;

    public bool ShowDebugInfo = false;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance replaces any earlier one.
    /// </summary>
    public static EBGamepad Instance { get; private set; }

	protected virtual void Awake()
	{
        Instance = this;

        // Pre-fills the slots with zeroed snapshots, so reads at index 0 and 1 find a zeroed state
        // instead of an empty list.
        for (int i = 0; i < SNAPSHOT_BUFFER_SIZE; i++ )
        {
            mEBGamepadData.Add(new EBGamepadSnapShotData());
        }

	}
	
    void Update()
    {
    }
	
	void OnGUI()
	{
        // When ShowDebugInfo is set, every GUI pass draws all button and axis values as green text
        // in a fixed rectangle; the colour is reset to white afterwards so later GUI draws keep
        // their normal colour.
        if (!ShowDebugInfo) return;

        string message = string.Empty;
        message += "buttonA: " + ButtonValue(EB_GAMEPAD_BUTTON.BUTTON_A);
        message += "\nbuttonB: " + ButtonValue(EB_GAMEPAD_BUTTON.BUTTON_B);
        message += "\nbuttonX: " + ButtonValue(EB_GAMEPAD_BUTTON.BUTTON_X);
        message += "\nbuttonY: " + ButtonValue(EB_GAMEPAD_BUTTON.BUTTON_Y);
        message += "\ndpadX: " + ButtonValue(EB_GAMEPAD_BUTTON.DPAD_X);
        message += "\ndpadY: " + ButtonValue(EB_GAMEPAD_BUTTON.DPAD_Y);
        message += "\nleftShoulder: " + ButtonValue(EB_GAMEPAD_BUTTON.LEFT_SHOULDER);
        message += "\nrightShoulder: " + ButtonValue(EB_GAMEPAD_BUTTON.RIGHT_SHOULDER);
        message += "\npaused: " + mEBGamepadData[mCurrentSnapshotIndex].paused;
        message += "\ntype: " + mGamepadType;

        message += "\n---------------extended gamepad----------------";
        message += "\nleftThumbstickX: " + ButtonValue(EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X);
        message += "\nleftThumbstickY: " + ButtonValue(EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y);
        message += "\nrightThumbstickX: " + ButtonValue(EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X);
        message += "\nrightThumbstickY: " + ButtonValue(EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y);
        message += "\nleftTrigger: " + ButtonValue(EB_GAMEPAD_BUTTON.LEFT_TRIGGER);
        message += "\nrightTrigger: " + ButtonValue(EB_GAMEPAD_BUTTON.RIGHT_TRIGGER);

        GUI.color = Color.green;

        GUI.Label(new Rect(100, 100, 2000, 600), message);

        GUI.color = Color.white;
		
	}
	
    public GAMEPAD_TYPE GamepadType
    {
        get { return mGamepadType; }
    }

    public void ToggleKeyboardGamepadType(bool enable)
    {
        // Only the OSX editor branches check for KEYBOARD; disabling sets NONE and does not
        // restore any earlier type.
        mGamepadType = enable ? GAMEPAD_TYPE.KEYBOARD : GAMEPAD_TYPE.NONE;
    }

    #region Input calls

    /// <summary>
    /// True while a digital button is held or an axis is past the dead zone. In the Windows editor
    /// the D-pad, sticks and triggers are read as axes and the rest as buttons, each through the
    /// entry named after the enum member, e.g. "LEFT_TRIGGER".
    /// </summary>
    public bool ButtonPressed(EB_GAMEPAD_BUTTON button)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            {
                switch (button)
                {
                    case EB_GAMEPAD_BUTTON.DPAD_X:
                    case EB_GAMEPAD_BUTTON.DPAD_Y:
                    case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                    case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                    case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                    case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                    case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                    case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                        return (Mathf.Abs(Input.GetAxis(button.ToString())) > XBOX_CONTROLLER_DEAD_ZONE);
                    default: return Input.GetButton(button.ToString());
                }//end switch on EB_GAMEPAD_BUTTON
            }//end case Windows
            case RuntimePlatform.OSXEditor:
            {
                // Keyboard mode is checked first and returns for every button, so the gamepad
                // entries below are not consulted while it is on.
                if (this.mGamepadType == GAMEPAD_TYPE.KEYBOARD)
                {
                    switch (button)
                    {
                        case EB_GAMEPAD_BUTTON.DPAD_X: return (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow));
                        case EB_GAMEPAD_BUTTON.DPAD_Y: return (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow));
                        default:
                        {
                            KeyCode result = GamepadKeyboardMap[button];
                            if (result == KeyCode.None) return false;
                            return Input.GetKey(result);
                        }
                    }
                }

                // The OSX gamepad reads use suffixed entries, e.g. RIGHT_THUMBSTICK_X reads the
                // axis "RIGHT_THUMBSTICK_X_OSX". The D-pad is split into two directional buttons
                // per axis, either of which counts as pressed.
                switch (button)
                {
                    case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                    case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                    case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                    case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                    case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                    case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                        return Mathf.Abs(Input.GetAxis(button.ToString() + "_OSX")) > XBOX_CONTROLLER_DEAD_ZONE; /*joystick*/
                    case EB_GAMEPAD_BUTTON.DPAD_X: return (Input.GetButton("DPAD_X_LEFT_OSX") || Input.GetButton("DPAD_X_RIGHT_OSX"));
                    case EB_GAMEPAD_BUTTON.DPAD_Y: return (Input.GetButton("DPAD_Y_UP_OSX") || Input.GetButton("DPAD_Y_DOWN_OSX"));
                    default: return Input.GetButton(button.ToString() + "_OSX");
                }//end switch on EB_GAMEPAD_BUTTON
            }
            // On iPhone any non-zero current snapshot value counts as pressed, with no dead zone.
            case RuntimePlatform.IPhonePlayer:
            {
                return this.GetGamepadButtonPressed(button);
            }
        }//end switch on RuntimePlatform

        return false;
    }

    /// <summary>
    /// True only on the frame a button goes up. In both editors the sticks and triggers always
    /// return false, and so does the D-pad in the Windows editor, because axes have no up event.
    /// </summary>
    public bool ButtonReleased(EB_GAMEPAD_BUTTON button)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                {
                    switch (button)
                    {
                        case EB_GAMEPAD_BUTTON.DPAD_X:
                        case EB_GAMEPAD_BUTTON.DPAD_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                        case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                            return false;
                        default: return Input.GetButtonUp(button.ToString());
                    }//end switch on EB_GAMEPAD_BUTTON
                }//end case Windows
            case RuntimePlatform.OSXEditor:
                {
                    // Keyboard D-pad release fires if either arrow of the pair was released this
                    // frame.
                    if (this.mGamepadType == GAMEPAD_TYPE.KEYBOARD)
                    {
                        switch (button)
                        {
                            case EB_GAMEPAD_BUTTON.DPAD_X: return (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow));
                            case EB_GAMEPAD_BUTTON.DPAD_Y: return (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow));
                            default:
                                {
                                    KeyCode result = GamepadKeyboardMap[button];
                                    if (result == KeyCode.None) return false;
                                    return Input.GetKeyUp(result);
                                }
                        }
                    }

                    switch (button)
                    {
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                        case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                            return false;
                        case EB_GAMEPAD_BUTTON.DPAD_X: return (Input.GetButtonUp("DPAD_X_LEFT_OSX") || Input.GetButtonUp("DPAD_X_RIGHT_OSX"));
                        case EB_GAMEPAD_BUTTON.DPAD_Y: return (Input.GetButtonUp("DPAD_Y_UP_OSX") || Input.GetButtonUp("DPAD_Y_DOWN_OSX"));
                        default: return Input.GetButtonUp(button.ToString() + "_OSX");
                    }//end switch on EB_GAMEPAD_BUTTON
                }
            case RuntimePlatform.IPhonePlayer:
                {
                    //return true if the button was pressed last snapshot, but not the current one
                    return GetGamepadButtonValue(button, 1) != 0 && GetGamepadButtonValue(button, 0) == 0;
                }
        }//end switch on RuntimePlatform

        return false;
    }

    /// <summary>
    /// Returns a signed analog value for axes and 1 or 0 for digital buttons, the latter taken from
    /// ButtonPressed so the same platform rules apply.
    /// </summary>
    public float ButtonValue(EB_GAMEPAD_BUTTON button)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
                {
                    switch (button)
                    {
                        case EB_GAMEPAD_BUTTON.DPAD_X:
                        case EB_GAMEPAD_BUTTON.DPAD_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                        case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                            return Input.GetAxis(button.ToString());
                        default: return ButtonPressed(button) ? 1.0f : 0.0f;
                    }
                }
            case RuntimePlatform.OSXEditor:
                {
                    if (this.mGamepadType == GAMEPAD_TYPE.KEYBOARD)
                    {
                        switch (button)
                        {
                            // Opposite arrows cancel out: left alone gives -1, right alone gives
                            // 1, and both held give 0.
                            case EB_GAMEPAD_BUTTON.DPAD_X: return ((Input.GetKey(KeyCode.LeftArrow) ? -1.0f : 0.0f) + (Input.GetKey(KeyCode.RightArrow) ? 1.0f : 0.0f));
                            case EB_GAMEPAD_BUTTON.DPAD_Y: return ((Input.GetKey(KeyCode.DownArrow) ? -1.0f : 0.0f) + (Input.GetKey(KeyCode.UpArrow) ? 1.0f : 0.0f));
                            default: return ButtonPressed(button) ? 1.0f : 0.0f;
                        }
                    }

                    switch (button)
                    {
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X:
                        case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y:
                        case EB_GAMEPAD_BUTTON.LEFT_TRIGGER:
                        case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER:
                            return Input.GetAxis(button.ToString() + "_OSX");
                        case EB_GAMEPAD_BUTTON.DPAD_X:
                            {
                                // The OSX gamepad D-pad is built the same way from its two
                                // directional buttons, giving -1, 0 or 1.
                                float buttonValue = 0;
                                if (Input.GetButton("DPAD_X_LEFT_OSX")) buttonValue -= 1;
                                if (Input.GetButton("DPAD_X_RIGHT_OSX")) buttonValue += 1;
                                return buttonValue;
                            }
                        case EB_GAMEPAD_BUTTON.DPAD_Y:
                            {
                                float buttonValue = 0;
                                if (Input.GetButton("DPAD_Y_DOWN_OSX")) buttonValue -= 1;
                                if (Input.GetButton("DPAD_Y_UP_OSX")) buttonValue += 1;
                                return buttonValue;
                            }
                        default: return ButtonPressed(button) ? 1.0f : 0.0f;
                    }//end switch on EB_GAMEPAD_BUTTON
                }
            case RuntimePlatform.IPhonePlayer:
                {
                    // On iPhone the raw current snapshot value is returned, with no dead zone
                    // applied.
                    return GetGamepadButtonValue(button);
                }
        }//end switch on RuntimePlatform

        return 0;
    }

    #endregion

    #region snapshot weirdness

    /// <summary>
    /// Reads one field from a snapshot slot. framePast 0 gives index 0, and framePast 1 gives 2 - 1
    /// % 2 = 1, the previous snapshot that ButtonReleased compares against.
    /// </summary>
    public float GetGamepadButtonValue(EB_GAMEPAD_BUTTON button, int framePast = 0)
    {
        int index = 0;

        if (framePast > 0)
        {
            index = SNAPSHOT_BUFFER_SIZE - framePast % SNAPSHOT_BUFFER_SIZE;
        }
        
        switch (button)
        {
            case EB_GAMEPAD_BUTTON.BUTTON_A: return mEBGamepadData[index].buttonA;
            case EB_GAMEPAD_BUTTON.BUTTON_B: return mEBGamepadData[index].buttonB;
            case EB_GAMEPAD_BUTTON.BUTTON_X: return mEBGamepadData[index].buttonX;
            case EB_GAMEPAD_BUTTON.BUTTON_Y: return mEBGamepadData[index].buttonY;

            case EB_GAMEPAD_BUTTON.DPAD_X: return mEBGamepadData[index].dpadX;
            case EB_GAMEPAD_BUTTON.DPAD_Y: return mEBGamepadData[index].dpadY;

            case EB_GAMEPAD_BUTTON.LEFT_SHOULDER: return mEBGamepadData[index].leftShoulder;
            case EB_GAMEPAD_BUTTON.RIGHT_SHOULDER: return mEBGamepadData[index].rightShoulder;

            case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X: return mEBGamepadData[index].leftThumbstickX;
            case EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y: return mEBGamepadData[index].leftThumbstickY;

            case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X: return mEBGamepadData[index].rightThumbstickX;
            case EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y: return mEBGamepadData[index].rightThumbstickY;

            case EB_GAMEPAD_BUTTON.LEFT_TRIGGER: return mEBGamepadData[index].leftTrigger;
            case EB_GAMEPAD_BUTTON.RIGHT_TRIGGER: return mEBGamepadData[index].rightTrigger;

            case EB_GAMEPAD_BUTTON.BUTTON_PAUSE: return mEBGamepadData[index].paused;
        }//end switch on EB_GAMEPAD_BUTTON

        return 0;
    }

    /// <summary>
    /// Any non-zero value, positive or negative, counts as pressed, so a slightly drifting stick
    /// reads as pressed on this path.
    /// </summary>
    public bool GetGamepadButtonPressed(EB_GAMEPAD_BUTTON button)
    {
        return Mathf.Abs(GetGamepadButtonValue(button)) > 0;
    }

    #endregion
}
