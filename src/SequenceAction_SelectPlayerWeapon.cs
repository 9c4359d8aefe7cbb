/*
 * Sequence action that resolves the configured weapon name to an arsenal index and makes the
 * level's player select that weapon, then fires Finished immediately.
 */
using UnityEngine;
using System;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/Select Player Weapon")]
public class SequenceAction_SelectPlayerWeapon : EB.Sequence.Runtime.Action
{
    [Property]
    public string weaponName;

    [Trigger]
    public Trigger Finished = new Trigger();

    [Entry]
    public void Process()
    {
        Player player = LevelData.Instance.GetPlayer();
        int weaponIndex = Arsenal.GetWeaponIndex(weaponName);
        player.SelectWeapon(weaponIndex);

        Finished.Invoke();
    }
}
