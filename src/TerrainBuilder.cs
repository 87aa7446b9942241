/*
 * Context-menu tools that edit the assigned terrain's data in place: a prefab row, height
 * patterns, splat painting and tree scattering. Painting and tree placement assume a 512-sample
 * grid with at least three splat layers. Tree only places on cells whose layer 0 is full, so
 * running PaintBySlope first decides where trees can grow.
 */
using UnityEngine;

public class TerrainBuilder : MonoBehaviour {
	public GameObject prefab;

	public Terrain terr;

	float slope;

	public float SlopeThreshold;

	[ContextMenu("ASd")]
	public void SpawnPrefabRow(){
		for (int i=0; i < 100; i++) {
		// Copies sit 33.76 units apart along +Z under this object, so i=2 lands at z=67.52.
		Instantiate(prefab,Vector3.forward*33.76f*i,Quaternion.identity,transform);
		}
	}
	[ContextMenu("Zxc")]
	public void RaiseDiagonalHeights(){
		for (int i = 1; i < 512; i++) {
			// Height grows with i: i=1 gives about 0.00067 and i=511 about 0.34 of the terrain's
			// maximum.
			float k=i/1500f;
			float[,] heights = new float[,]{
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k},
				{k,k,k,k,k,k,k}
			};
			// Blocks start one sample apart, so each 7x7 write overlaps the last and the later,
			// higher value wins, leaving a rising diagonal ridge.
			terr.terrainData.SetHeights(i,i,heights);
		}
	}

	[ContextMenu("Zxc2")]
	public void SetGradientHeights(){
		for (int i = 1; i < 512; i++) {
			for (int j = 1; j < 512; j++) {

			// At (511,511) k is about 0.34, the same top height as the diagonal ridge.
			float k=(i+j)/3000f;
			float[,] heights = new float[,]{
				{k}
			};
			// One sample per call; row and column 0 are never written.
			terr.terrainData.SetHeights(i,j,heights);
			}
		}
	}

	[ContextMenu("Zxc333")]
	public void PaintBySlope(){
		int size = 512;

		float[,,] alphamaps = terr.terrainData.GetAlphamaps (0, 0, size, size);

		for (int i = 0; i < size; i++) {
			for (int q = 0; q < size; q++) {
				Vector3 normal = terr.terrainData.GetInterpolatedNormal (q / 512f, i / 512f);

				// The dot product is the cosine of the tilt, 1 on flat ground and 0 on a vertical
				// face, so passing SlopeThreshold means flat enough.
				slope = Vector3.Dot (normal.normalized, Vector3.up);

				 // Cells already carrying layer-2 weight keep their paint.
				 if (alphamaps [i, q, 2] != 0)continue;
					if (slope >= SlopeThreshold) {
					alphamaps [i, q, 0] = 1f;
					alphamaps [i, q, 1] = 0f;
					alphamaps [i, q, 2] = 0f;
				} else {
					alphamaps [i, q, 0] = 0f;
					alphamaps [i, q, 1] = 1f;
					alphamaps [i, q, 2] = 0f;
				}
			}
		}
		terr.terrainData.SetAlphamaps (0,0,alphamaps);


	}
	[ContextMenu("Zxc444")]
	public void PaintDiagonalLine(){
		int size = 512;

		float[,,] alphamaps = terr.terrainData.GetAlphamaps (0, 0, size, size);

		// Each step marks the cell plus its right and lower neighbours, a three-cell band; the
		// bound keeps i+1 inside the grid.
		for (int i = 0; i < size-2; i++) {
			alphamaps [i, i, 0] =0;
			alphamaps [i, i, 1] = 1f;
			alphamaps [i, i, 2] = 0f;

			alphamaps [i, i+1, 0] =0;
			alphamaps [i, i+1, 1] = 1f;
			alphamaps [i, i+1, 2] = 0f;

			alphamaps [i+1, i, 0] =0;
			alphamaps [i+1, i, 1] = 1f;
			alphamaps [i+1, i, 2] = 0f;
			
		}
		terr.terrainData.SetAlphamaps (0,0,alphamaps);


	}

	[ContextMenu("tree")]
	public void Tree(){
		// Existing trees are cleared before scattering.
		terr.terrainData.treeInstances = new TreeInstance[]{
		};

		int size = 512;
		for (int i = 0; i < size; i++) {
			for (int q = 0; q < size; q++) {
				// The integer overload excludes 20, so 0 comes up one time in 20.
				float roll=	Random.Range (0, 20);
				if (roll == 0) {

					float[,,] alphamaps = terr.terrainData.GetAlphamaps (i, q, 1, 1);
					// Only cells with layer 0 fully set, as PaintBySlope gives flat ground, get a
					// tree.
					if(alphamaps[0,0,0]!=1)continue;
					TreeInstance tree = new TreeInstance ();
					tree.heightScale = 1;
					tree.prototypeIndex = Random.Range (0, terr.terrainData.treePrototypes.Length);
					tree.widthScale = 1;
					tree.color = Color.white;
					tree.lightmapColor = Color.white;
					tree.position = new Vector3 (i / 512f, terr.terrainData.GetHeight (i, q) / 100f, q / 512f);

					terr.AddTreeInstance (tree);
				}
			}
		}

		// Because the list was cleared first, this count is the number of trees placed in this
		// run.
		Debug.Log(terr.terrainData.treeInstanceCount);
	}
}
