/*
 * Maps game actions to EBGamepad inputs according to the connected gamepad type. Each query reads
 * EBGamepad.Instance's current type, so EBGamepad must exist before any call. Only GAMEPAD and
 * EXTENDED_GAMEPAD produce input; any other type gives zero vectors and false. Movement uses the
 * dpad on the basic gamepad and the left stick on the extended one, while aim and camera pan work
 * only on the extended gamepad.
 */
using UnityEngine;

/**
 * Abstracts a Velbetra player's gamepad controls, giving a 1-1 mapping from game
 * controls to physical device controls agnostic of gamepad type.
 */
public class VelbetraGamepad : MonoBehaviour
{
    // Statics

    /**
     * The singleton instance of the controller.
     */
    public static VelbetraGamepad Instance { get; private set; }

    // Instance methods
    // Public

    public Vector2 GetMovement()
    {
        // The basic gamepad has only the dpad, so movement reads it there; the extended gamepad
        // uses the left thumbstick instead.
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
            return new Vector2(
                EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_X),
                EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_Y));
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return new Vector2(
                EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_X),
                EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.LEFT_THUMBSTICK_Y));
        default:
            return Vector2.zero;
        }
    }

    /// <summary>
    /// Only the extended gamepad has a right thumbstick; every other type returns zero.
    /// </summary>
    public Vector2 GetAim()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return new Vector2(EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_X),
                               EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.RIGHT_THUMBSTICK_Y));
        }
        return Vector2.zero;
    }

    /// <summary>
    /// The basic gamepad returns zero, since its dpad already drives movement.
    /// </summary>
    public Vector2 GetCameraPan()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            // Same as the dpad on the regular gamepad, for symmetry with GetAim()
            return new Vector2(EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_X),
                               EBGamepad.Instance.ButtonValue(EBGamepad.EB_GAMEPAD_BUTTON.DPAD_Y));
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Shares BUTTON_A with OkPressed, so one press reports both.
    /// </summary>
    public bool JumpPressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_A);
        default:
            return false;
        }
    }

    public bool OkPressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_A);
        default:
            return false;
        }
    }

    /// <summary>
    /// Uses BUTTON_B on both supported gamepad types.
    /// </summary>
    public bool CancelPressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_B);
        default:
            return false;
        }
    }

    /// <summary>
    /// Uses the right shoulder button on both supported gamepad types.
    /// </summary>
    public bool FirePressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.RIGHT_SHOULDER);
        default:
            return false;
        }
    }

    public bool SwitchWeaponPressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_X);
        default:
            return false;
        }
    }

    public bool SwitchBoostPressed()
    {
        switch(EBGamepad.Instance.GamepadType)
        {
        case EBGamepad.GAMEPAD_TYPE.GAMEPAD:
        case EBGamepad.GAMEPAD_TYPE.EXTENDED_GAMEPAD:
            return EBGamepad.Instance.ButtonPressed(EBGamepad.EB_GAMEPAD_BUTTON.BUTTON_Y);
        default:
            return false;
        }
    }

    // Events

    void Awake()
    {
        // The most recent Awake replaces any earlier Instance.
        Instance = this;
    }
}
