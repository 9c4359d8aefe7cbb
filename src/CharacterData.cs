/*
 * Component that holds the FaceAtlas texture atlas reference.
 */
using UnityEngine;

public class CharacterData : MonoBehaviour
{
	public SmoothMoves.TextureAtlas FaceAtlas;
}
