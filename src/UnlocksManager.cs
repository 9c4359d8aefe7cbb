/*
 * Tracks which content ids are unlocked and persists the earned ones through the save/load manager
 * under the "unlocks" key. An id counts as unlocked if the unlock-all flag is set, it was earned
 * through Unlock or Load, or it was registered as a default; only earned ids are saved. UnlockAll,
 * new unlocks and loads bump Version. Unlock saves only after a load has completed.
 */
using System;
using System.Linq;
using System.Collections;
using EB.Sparx;

public class UnlocksManager : UnityEngine.MonoBehaviour, ISaveLoadInterface
{
    public static UnlocksManager Instance { get; private set; }
    public static string showUnlockSuffix = "_show";
    /// <summary>
    /// Earned ids, saved and loaded; defaults and the unlock-all flag are kept in memory only.
    /// </summary>
    private ArrayList _unlocks = new ArrayList();
    private ArrayList _defaults = new ArrayList();
    private int _unlockVersion = 1;
    private EB.SafeBool _unlockAll = false;
    private bool _canSave = false;

    public int unlockedDivision = 0;

    public bool _hasCollectedAllStars = false;

    void Awake()
    {
        Instance = this;
        Hub.Instance.SaveLoadManager.Register(this);
    }

    public static void UnlockAll()
    {
        if (Instance != null)
        {
            Instance._unlockAll = true;
            Instance._unlockVersion++;
        }
    }

    // For global cache flushing
    public int Version { get { return _unlockVersion; } }

    // LOCK LOGIC ////////////////////////////////////////////////////////////////////////
    public bool IsUnlocked(string id)
    {
        return _unlockAll || _unlocks.Contains(id) || _defaults.Contains(id);
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers affect IsUnlocked and the next
    /// save.
    /// </summary>
    public ArrayList GetUnlocks()
    {
        return _unlocks;
    }

    public bool AreAnyUnlocked(params string[] ids)
    {
        foreach (var id in ids)
        {
            if (IsUnlocked(id))
            {
                return true;
            }
        }
        return false;
    }

    public bool AreAllUnlocked(params string[] ids)
    {
        foreach (var id in ids)
        {
            if (!IsUnlocked(id))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Defaults are checked by IsUnlocked but never saved, and adding one does not change Version.
    /// </summary>
    public void UnlockDefault(string id)
    {
        if (!_defaults.Contains(id))
        {
            _defaults.Add(id);
        }
    }

    public UnityEngine.Coroutine Unlock(string id)
    {
        // An id already unlocked by default or by the unlock-all flag is not added, so it is never
        // saved as earned.
        if (!IsUnlocked(id))
        {
            _unlocks.Add(id);
            _unlockVersion++;

            if (_canSave)
            {
                // Returns the save coroutine so callers can wait on it; null when nothing changed
                // or saving is not yet allowed.
                return Hub.Instance.SaveLoadManager.Save(this);
            }
            else
            {
                EB.Debug.LogError("Can't save until we have loaded!");
            }
        }
        return null;
    }

    // ISaveLoad

    public IEnumerator Save(Id userId, Hashtable data)
    {
        data["values"] = new ArrayList(_unlocks);
        yield break;
    }

    public IEnumerator Load(Id userId, Hashtable data)
    {
        ArrayList tmp = EB.Dot.Array("values", data, new ArrayList());
        // Offline data replaces the list; otherwise loaded ids are merged into those already
        // earned this session, skipping duplicates.
        if (userId == Id.Offline)
        {
            // if in offline mode, clear unlock list.
            _unlocks.Clear();
        }
        foreach (object value in tmp)
        {
            string val = value.ToString();
            if (!IsUnlocked(val))
            {
                EB.Debug.LogWarning("adding unlock " + val);
                _unlocks.Add(val);
            }
        }
        _unlockVersion++;
        // From here on Unlock saves each new id instead of only logging an error.
        _canSave = true;
        yield break;
    }

    public IEnumerator PostLoad(Id userId)
    {
        yield break;
    }

    public string Key { get { return "unlocks"; } }

    public bool PostLoadSaveRequired { get { return false; } }
}
