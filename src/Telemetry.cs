/*
 * Logs an event's name, value and data entry count; null data counts as zero.
 */
using System.Collections;

public static class Telemetry
{
	public static void Event(string name, int value, Hashtable data)
	{
		EB.Debug.Log("Telemetry > {0} {1} {2}", name, value, data != null ? data.Count : 0);
	}
}
