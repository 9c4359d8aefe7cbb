using EB.Sparx;
using UnityEngine;

public class WalletListener : MonoBehaviour
{
	public static WalletListener Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void Debit(int cost, string telemetryTag, EB.Action<bool> done)
	{
		EB.Coroutines.NextFrame(delegate()
		{
			bool debited = GameServer.Instance.SpendHard(cost);
			Telemetry.Event("wallet/debit/" + telemetryTag, debited ? cost : 0, null);
			done(debited);
		});
	}
}
