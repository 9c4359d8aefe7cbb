/*
 * Steps a material's texture through a grid of NumTilesU by NumTilesV tiles, showing one tile at a
 * time, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVAnimator : MonoBehaviour
{
    public bool bRandomize;
    public int NumTilesU = 1;
    public int NumTilesV = 1;
    public float SpeedU = 1.0f;
    public float SpeedV = 1.0f;
    public string TextureName = "_MainTex";

    private float _tilingU = 1.0f;
    private float _tilingV = 1.0f;

	void Start() {
		// Tile size in UV space: 4 columns give 0.25.
		_tilingU = 1.0f / NumTilesU;
		_tilingV = 1.0f / NumTilesV;
	}
	
	void Update ()
	{
		if (!renderer) {
			enabled = false;
			return;
		}

        // The shared material is changed, so every renderer using it shows the same tile.
        Material ComponentMaterial = renderer.sharedMaterial;
        if (ComponentMaterial != null)
        {
            int numTiles = NumTilesU * NumTilesV;

            // Advances SpeedU tiles per second since level load, wrapping at the tile count;
            // bRandomize instead picks a random tile every frame.
            int tileIndex = ((int)(Time.timeSinceLevelLoad * SpeedU)) % numTiles;
            if (bRandomize)
            {
                tileIndex = Random.Range(0, numTiles);
            }

            // Index runs across then down: with 4 columns and 2 rows, index 5 is column 1, row 1,
            // giving offset (0.25, 0.5).
            int tileIndexU = tileIndex % NumTilesU;
            int tileIndexV = tileIndex / NumTilesU;

            ComponentMaterial.SetTextureScale(TextureName, new Vector2(_tilingU, _tilingV));
            ComponentMaterial.SetTextureOffset(TextureName, new Vector2(_tilingU * tileIndexU, _tilingV * tileIndexV));
        }
	}
}
