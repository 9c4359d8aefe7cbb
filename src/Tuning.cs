/*
 * Holds tunable gameplay and UI constants as public fields. The initializers are only defaults,
 * since values saved on the component in a scene or prefab replace them. The fields are exposed
 * through the static Instance.
 */
using UnityEngine;

public class Tuning : MonoBehaviour
{
	public static Tuning Instance { get; private set; }

	/// <summary>
	/// Unity Color components run from 0 to 1, so each of these colours is fully opaque.
	/// </summary>
	public Color ColorTint_Owned = new Color(0.45f, 0.75f, 1f, 1f);
	public Color ColorTint_Store = new Color(1f, 0.75f, 0.3f, 1f);

	public float Control_StopMovingMinAngle = 60f;
	public float Control_StartMovingMaxAngle = 45f;
	public float Control_StopJumpingMaxAngle = 30f;
	public float Control_StartJumpingMinAngle = 45f;
	public float Control_StopMovingMinDeflection = 0.5f;
	public float Control_StartMovingMinDeflection = 0.25f;
	public float Control_StopJumpingMaxDeflection = 0.25f;
	public float Control_StartJumpingMinDeflection = 0.5f;
	public float Control_LateralDeadZone = 0.1f;
	public float Control_MinPowerActivationDeflection = 0.3f;

	public int EnergyRefillCost = 10;
	public int EnergyUpgradeCost = 50;
	public int EnergyUpgradedMax = 10;

	public float Gacha_Restock_WaitTime = 2f;
	public int Gacha_Spin_PrespinCount = 8;
	public float Gacha_Table_ColorBlendTime = 0.25f;
	public float Gacha_Token_ScaleUpTime = 0.3f;
	public float Gacha_Token_ScaleDownTime = 0.2f;

	public float Timer_KillCount = 300f;
	public float Timer_SuddenDeath = 120f;
	public float Timer_DeathMatch = 180f;

	public float UpgradeUI_SpinVelocity = 6f;
	public float UpgradeUI_SpinMinVelocity = 1f;
	public float UpgradeUI_SpinVelocityDecay = 0.95f;
	public float UpgradeUI_ColorSwapDuration = 0.5f;
	public Color UpgradeUI_UpgradeColor = new Color(0.2f, 1f, 0.2f, 1f);
	public Vector3 UpgradeUI_WheelTop = new Vector3(0f, 60f, 0f);
	public Vector3 UpgradeUI_WheelBottom = new Vector3(0f, -60f, 0f);

	/// <summary>
	/// 14400 seconds is four hours.
	/// </summary>
	public int Vault_TimerIntervalSeconds = 14400;

	/// <summary>
	/// Instance is set without a check, so it stays null until a Tuning awakes, and a later Tuning
	/// replaces an earlier one.
	/// </summary>
	void Awake()
	{
		Instance = this;
	}
}
