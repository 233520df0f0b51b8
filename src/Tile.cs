using UnityEngine;

public class Tile : MonoBehaviour {

	public PrefabGrid tileGrid; //a grid to fill with items

	Bounds maxCameraBounds;
	float centerOffset; //the distance from the center of the grid to the starting position

	Transform thisTrans;
	Transform cameraTrans;

	void Start () {

		thisTrans = transform;
		cameraTrans = Camera.main.transform;

		// Cell size comes from the combined bounds of every mesh under the prefab, not from one
		// renderer.
		MeshRenderer[] renderers = tileGrid.prefab.GetComponentsInChildren<MeshRenderer>();
		Bounds renderersBounds = new Bounds();
		if(renderers.Length > 0){
			renderersBounds = renderers[0].bounds;
		}
		if(renderers.Length > 1){
			for(int i = 1; i < renderers.Length; i++){
				renderersBounds.Encapsulate(renderers[i].bounds);
			}
		}

		tileGrid.cellSize = renderersBounds.size;
		// A very tall cell keeps vertical camera motion from ever counting as leaving the grid.
		tileGrid.cellSize.y = 10000f;
		maxCameraBounds = Singleton<CameraScript>.Instance.GetMaxBoundsAtDepth(renderersBounds.max.z);
		maxCameraBounds.center = new Vector3(maxCameraBounds.center.x, maxCameraBounds.center.y, renderersBounds.center.z);
		// The camera bounds are stretched vertically for the same reason, so only x and z decide
		// intersection.
		maxCameraBounds.extents = new Vector3(maxCameraBounds.extents.x, 20000f, renderersBounds.extents.z);
		
		//calculate the width of our sprite and get the ideal column count
		tileGrid.columnCount = Mathf.CeilToInt(maxCameraBounds.size.x / renderersBounds.size.x) + 1;
		tileGrid.rowCount = 1;

		// Distance from the first cell to the centre of the row; 5 columns of width 8 give 8/2*4 =
		// 16.
		centerOffset = renderersBounds.size.x / 2f * (tileGrid.columnCount - 1);

		//create the grid cells
		tileGrid.CreateCells(tileGrid.prefab.transform.position + new Vector3(centerOffset, 0f, 0f), thisTrans, true);
	}

	void Update () {

		Vector3 newCenter = cameraTrans.position;
		newCenter.z = tileGrid.gridBounds.center.z;

		maxCameraBounds.center = newCenter; 

		// A camera jump past the whole grid rebuilds it around the camera instead of stepping it
		// one cell at a time.
		if(maxCameraBounds.Intersects(tileGrid.gridBounds) == false){ //if this item is too far away from the camera

			Vector3 gridPosition = thisTrans.position;
			gridPosition.x = cameraTrans.position.x;
			tileGrid.RepositionGrid(gridPosition + new Vector3(centerOffset, 0f, 0f));

		}else if(maxCameraBounds.max.x >= tileGrid.gridBounds.max.x){

			tileGrid.MoveRight();

		}else if(maxCameraBounds.min.x <= tileGrid.gridBounds.min.x){

			tileGrid.MoveLeft();

		}
	
	}

	public bool visualiseBounds;
	public Color tileGizmoColor;
	public Color cameraGizmoColor;
	
} //end Tile
