/*
 * Player profile singleton that registers with the save/load manager on Awake. It keeps completed
 * tutorial names, level, energy and a locally tracked soft currency balance, while hard currency
 * is read from GameServer on every access. Save writes the tutorials, level and energy fields into
 * the data table, and Load reads them back with defaults and resets soft currency from the server
 * balance. Robot attribute totals are summed over the local player's recipe parts through
 * PartManager.
 */
using System.Collections;
using System.Collections.Generic;
using EB.Sparx;
using UnityEngine;

public class Profile : MonoBehaviour, ISaveLoadInterface
{
	public static Profile Instance { get; private set; }

	List<string> _tutorials = new List<string>();
	int _softCurrency;

	public int Level { get; private set; }
	public int Energy { get; private set; }
	public int EnergyMax { get; set; }
	public bool HasRefilledEnergyBefore { get; set; }

	public int SoftCurrency
	{
		get { return _softCurrency; }
	}

	public int HardCurrency
	{
		get { return GameServer.Instance.HardBalance; }
	}

	public string Key
	{
		get { return "profile"; }
	}

	public bool PostLoadSaveRequired
	{
		get { return false; }
	}

	void Awake()
	{
		Instance = this;
		Hub.Instance.SaveLoadManager.Register(this);
	}

	public bool IsTutorialDone(string name)
	{
		return _tutorials.Contains(name);
	}

	public void MarkTutorialDone(string name)
	{
		// Tutorial names stay unique, so marking one twice has no effect.
		if (!IsTutorialDone(name))
		{
			_tutorials.Add(name);
		}
	}

	public void AddSoftCurrency(int amount)
	{
		_softCurrency += amount;
	}

	public bool RemoveSoftCurrency(int amount)
	{
		// Fails without changing the balance when funds are short; an exact balance may be spent
		// down to zero.
		if (amount > _softCurrency)
		{
			return false;
		}
		_softCurrency -= amount;
		return true;
	}

	public void FullyRestoreEnergy()
	{
		Energy = EnergyMax;
	}

	public float GetRobotAttributeValue(RobotAttribute.RobotAttributeType attribute)
	{
		float value = 0f;
		foreach (int part in CharacterManager.Instance.LocalPlayer.recipe.parts)
		{
			value += PartManager.Instance.GetUpgradedPartAttributeValue(part, attribute);
		}
		return value;
	}

	public int GetPartUpgradeProgress(int partHash)
	{
		CharacterDB.MetaData part = CharacterDB.GetMetaData(partHash);
		// The upgrade level is the inventory count of an item named after the part plus _upgrade;
		// unknown parts count as zero upgrades.
		return part == null ? 0 : Hub.Instance.InventoryManager.GetCount(part.name + "_upgrade");
	}

	public void Save()
	{
		Hub.Instance.SaveLoadManager.Save(this);
	}

	public IEnumerator Save(Id userId, Hashtable data)
	{
		data["tutorials"] = new ArrayList(_tutorials);
		data["level"] = Level;
		data["energy"] = Energy;
		data["energyMax"] = EnergyMax;
		data["refilledEnergy"] = HasRefilledEnergyBefore;
		yield break;
	}

	public IEnumerator Load(Id userId, Hashtable data)
	{
		_tutorials.Clear();
		foreach (object name in EB.Dot.Array("tutorials", data, new ArrayList()))
		{
			_tutorials.Add(name.ToString());
		}
		Level = EB.Dot.Integer("level", data, 1);
		EnergyMax = EB.Dot.Integer("energyMax", data, 5);
		// EnergyMax is read first so that a missing energy entry defaults to a full bar, for
		// example 5 of 5.
		Energy = EB.Dot.Integer("energy", data, EnergyMax);
		HasRefilledEnergyBefore = EB.Dot.Bool("refilledEnergy", data, false);
		// Soft currency is not part of the saved table; it is always taken from the server
		// balance.
		_softCurrency = GameServer.Instance.SoftBalance;
		yield break;
	}

	public IEnumerator PostLoad(Id userId)
	{
		yield break;
	}
}
