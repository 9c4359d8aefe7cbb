/*
 * Asks the server to debit cost and records a telemetry event under telemetryTag, carrying the
 * cost on success or 0 otherwise. It then reports the outcome to done.
 */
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
		Request request = Hub.Instance.ApiEndPoint.Post("/wallet/debit");
		request.AddData("cost", cost);
		Hub.Instance.ApiEndPoint.Service(request, delegate(Response response)
		{
			Telemetry.Event("wallet/debit/" + telemetryTag, response.sucessful ? cost : 0, null);
			done(response.sucessful);
		});
	}
}
