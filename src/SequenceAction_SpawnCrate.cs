/*
 * Sequence action that asks the crate manager to spawn a crate from the given prefab and type at a
 * named spawn point, then fires Finished.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Actions/SpawnCrate")]
public class SequenceAction_SpawnCrate : Action
{
    [Property] public GameObject cratePrefab;

    /// <summary>
    /// Stored as an int so the editor maps it onto Crate.Type; it is cast back when spawning.
    /// </summary>
    [Property(MapTo = typeof(Crate.Type))]
    public int crateType = 0;

    [Property] public string spawnPoint;

    [Property]
    public string tutorialId;

    [Property]
    public Vector3 tutorialArrowOffset;

    [Trigger]
    public Trigger Finished = new Trigger();

    [Entry]
    public void Spawn()
    {
        CrateManager.Instance.SequenceSpawnCrate(cratePrefab, (Crate.Type)crateType, spawnPoint, tutorialId, tutorialArrowOffset);

        Finished.Invoke();
    }
}
