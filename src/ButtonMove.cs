/*
 * Forwards press, release and drag to PlayerControlByGUI as start-move, end-move and a move
 * direction built from the drag distance since the press.
 */
using UnityEngine;
using EB;

public class ButtonMove : MonoBehaviour
{
	private PlayerControlByGUI _playerControl;

	void OnPlayerReady()
	{
        GameObject player = LevelData.Instance.GetPlayerObject();

        if (player != null)
        {
            _playerControl = player.GetComponent<PlayerControlByGUI>();
        }
	}


	void OnPress( bool isDown )
	{
		if( _playerControl == null )
		{
			return;
		}

		if( isDown )
		{
			_playerControl.InputStartMove();
            totalDelta = Vector3.zero;
		}
		else
		{
			_playerControl.InputEndMove();
		}
	}

    /// <summary>
    /// totalDelta holds the drag distance since the last press. Drags of (10, 0) then (5, 3) give a
    /// move direction of (15, 3).
    /// </summary>
    Vector3 totalDelta = Vector3.zero;

	void OnDrag( Vector2 delta )
	{
		if( _playerControl == null )
		{
			return;
		}

        Vector3 delta3 = new Vector3(delta.x, delta.y);
        totalDelta += delta3;

        _playerControl.InputMoveDir(totalDelta);
    }
}
