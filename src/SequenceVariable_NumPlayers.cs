/*
 * Read-only variable that reports the player count of the hub game manager's current game, or 0
 * when there is no game.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;
using EB.Sparx;

[MenuItem(Path = "Variables/Num Players", VariableType = typeof(float))]
public class SequenceVariable_NumPlayers : Variable
{
    public override object Value
    {
        get
        {
            EB.Sparx.Game game = EB.Sparx.Hub.Instance.GameManager.Game;
            if (game != null)
            {
                return game.Players.Count;
            }
            return 0;
        }
        // Assignments are discarded.
        set
        {
            
        }
    }
}
