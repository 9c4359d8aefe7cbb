/*
 * Times the free vault bundle from the last grant and persists that time under the "vaultTimer"
 * key. The bundle is available once the tuned interval has passed since the last grant;
 * ResetVaultTimer starts a new interval and saves it.
 */
using EB.Sparx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VaultTimer : MonoBehaviour, ISaveLoadInterface
{	
	private static VaultTimer _this;
	public static VaultTimer Instance { get { return _this; } }
	
	private int _lastGrantTime;
	private string _nextGrant;
	private bool _saveRequired;

    /// <summary>
    /// Seconds until the next free bundle, negative once overdue. With a 3600-second interval and a
    /// grant 1000 seconds ago it returns 2600.
    /// </summary>
    public int GrantTimeLeft
    {
        get
        {
            int realTime = EB.Time.Now;
            int waitTime = Tuning.Instance.Vault_TimerIntervalSeconds;            
            return waitTime - (realTime - _lastGrantTime);
        }
    }

    public bool FreeBundleAvailable
    {
        get
        {
            return GrantTimeLeft <= 0;
        }
    }
	
	void Awake()
	{
		_this = this;
	}
	
	void Start()
	{
		// Registers in Start, after Awake has set the instance.
		Hub.Instance.SaveLoadManager.Register(this);
    }

    public void ForceVaultTimerReady()
    {
        // Puts the last grant exactly one interval back, so GrantTimeLeft is 0; this change is not
        // saved.
        _lastGrantTime = EB.Time.Now - Tuning.Instance.Vault_TimerIntervalSeconds;
    }
	
    public void ResetVaultTimer()
    {
        _lastGrantTime = EB.Time.Now;
        Hub.Instance.SaveLoadManager.Save(this);
    }
		
	public bool OnlyLoadLocal 
	{ 
		get
        {
            return false;
        }
	}

	public IEnumerator Save(Id userId, Hashtable data)
	{
		data["lastGrantTime"] = _lastGrantTime;
		data["nextGrant"] = _nextGrant;
		EB.Debug.LogWarning("Saving last grant time! " + _lastGrantTime);
        yield break;
	}

	public IEnumerator Load(Id userId, Hashtable data)
	{
		// Data without a stored grant time leaves the current values as they are.
		if( data["lastGrantTime"] != null )
		{
			_lastGrantTime = EB.Dot.Integer("lastGrantTime", data, 0);
			_nextGrant = EB.Dot.String("nextGrant", data, string.Empty);
		}
		yield break;
	}
	
    public IEnumerator PostLoad(Id userId)
	{
        yield break;
	}
	
    public string Key
	{
        get
        {
            return "vaultTimer";
        }
	}
	
    public bool PostLoadSaveRequired
	{
        get
        {
            return _saveRequired;
        }
	}
}
