/*
 * Sequence action that passes its editor properties to the level data to spawn an AI at a named
 * spawn point, then fires Finished.
 */
using UnityEngine;
using System;

using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/SpawnAI")]
public class SequenceAction_SpawnAI : EB.Sequence.Runtime.Action
{
    [Property] public int aiIndex = 0;
    [Property] public string spawnPoint;
    [Property] public string tutorialId;
    [Property] public Vector3 tutorialArrowOffset;
    /// <summary>
    /// Defaults to 100 and is passed through unchanged to SpawnAI.
    /// </summary>
    [Property] public float _healthPercent = 100.0f;

    [Trigger]
    public Trigger Finished = new Trigger();

    [Entry]
    public void Spawn()
    {
        LevelData.Instance.SpawnAI(aiIndex, spawnPoint, tutorialId, tutorialArrowOffset, _healthPercent);

        Finished.Invoke();
    }
}
