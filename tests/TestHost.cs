using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : System.IDisposable
{
	protected HostTest()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
	}
}
