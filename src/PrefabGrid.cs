/*
 * Builds a rowCount by columnCount grid of prefab copies on the XY plane around a center, and
 * scrolls it one cell at a time by wrapping the edge column or row to the opposite side. Cells
 * keep their objects; only their positions, cellBounds and array slots change, so each row stays
 * ordered left to right and rows top to bottom. gridBounds tracks the covered area, and each step
 * moves its center by one cell. CreateCells must run first, because rows is null until then and
 * the reposition and move methods read it.
 */
using UnityEngine;

[System.Serializable]
public class PrefabGrid {
	public class Cell{
		public GameObject obj;
		public Transform transform;
		public Bounds cellBounds;
		public ParticleSystem particleSystem;
	}
	public class Row{
		public Cell[] cells;
	}

	public GameObject prefab;
	public int rowCount;
	public int columnCount;
	public Vector3 cellSize;
	[HideInInspector]
	public PrefabGrid.Row[] rows;
	[HideInInspector]
	public Bounds gridBounds;

	public int Length{
		get{ 
			if(rows == null)
				return 0;
			return columnCount * rowCount;
		}
	}
	public Cell this[int i]{
		get{ 
			if(rows == null)
				return null;
			// Row-major flat index: with columnCount 3, i = 4 gives row 1, column 1.
			return rows[i/columnCount].cells[i%columnCount];
		}
	}

	public void CreateCells(Vector3 center, Transform parent = null, bool includePrefab = false){
		gridBounds.center = center;
		gridBounds.extents = Vector3.up*rowCount*cellSize.y/2.0f + Vector3.right*columnCount*cellSize.x/2.0f;

		Vector3 holdpos = gridBounds.max;
		// Worked numbers: cellSize (2,1), 3 columns, 2 rows and a center at the origin give
		// extents (3,1) and max (3,1). The first cell center is then x = 3 - (6 - 1) = -2, y =
		// 0.5, so columns fall at -2, 0, 2 and rows at 0.5, -0.5.
		holdpos.x -= gridBounds.size.x - cellSize.x/2f;
		holdpos.y -= cellSize.y/2f;

		rows = new Row[rowCount];
		for(int i = 0; i < rows.Length; i ++){
			rows[i] = new Row();
			rows[i].cells = new Cell[columnCount];
			for(int j = 0; j < rows[i].cells.Length;	j ++){
				rows[i].cells[j] = new Cell();

				Vector3 pos = holdpos - Vector3.up*cellSize.y*i + Vector3.right*cellSize.x*j;
				
				// With includePrefab, the prefab object itself fills the top-left slot and is
				// moved there instead of being copied.
				if(includePrefab && i == 0 && j == 0){
					rows[i].cells[j].obj = prefab;
					prefab.transform.position = pos;
				}else{
					rows[i].cells[j].obj = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
				}

				rows[i].cells[j].obj.name = string.Format("{0}_{1}", prefab.name, i*j);
				rows[i].cells[j].transform = rows[i].cells[j].obj.transform;	
				rows[i].cells[j].transform.parent = parent;
				rows[i].cells[j].cellBounds = new Bounds(rows[i].cells[j].transform.position, cellSize);
			}
		}
	}

	/// <summary>
	/// Realigns the existing cells to a new center; it needs the rows built by CreateCells.
	/// </summary>
	public void RepositionGrid(Vector3 center){
		gridBounds.center = center;
		gridBounds.extents = Vector3.up*rowCount*cellSize.y/2.0f + Vector3.right*columnCount*cellSize.x/2.0f;

		Vector3 holdpos = gridBounds.max;
		holdpos.x -= gridBounds.size.x - cellSize.x/2f;
		holdpos.y -= cellSize.y/2f;

		for(int i = 0; i < rows.Length; i ++){
			for(int j = 0; j < rows[i].cells.Length;	j ++){
				Vector3 pos = holdpos - Vector3.up*cellSize.y*i + Vector3.right*cellSize.x*j;
				rows[i].cells[j].transform.position = pos;
				rows[i].cells[j].cellBounds.center = pos;
			}
		}
	}
	private Cell holdingCell;
	private Row holdingRow;

	public void MoveRight(){
		for(int i = 0; i < rows.Length; i ++){
			holdingCell = rows[i].cells[0];
			// The leftmost cell jumps a whole grid width, e.g. from x -2 to x 4 with 3 columns of
			// width 2. It then takes the last slot while the rest shift one index left.
			holdingCell.transform.position += Vector3.right*columnCount*cellSize.x;
			holdingCell.cellBounds.center = holdingCell.transform.position;
			for(int j = 0; j < rows[i].cells.Length-1; j ++){
				rows[i].cells[j] = rows[i].cells[j+1];
			}
			rows[i].cells[columnCount-1] = holdingCell;
		}
		gridBounds.center += Vector3.right*cellSize.x;
	}

	public void MoveLeft(){
		for(int i = 0; i < rows.Length; i ++){
			holdingCell = rows[i].cells[columnCount-1];
			holdingCell.transform.position -= Vector3.right*columnCount*cellSize.x;
			holdingCell.cellBounds.center = holdingCell.transform.position;
			for(int j = rows[i].cells.Length-1; j > 0; j --){
				rows[i].cells[j] = rows[i].cells[j-1];
			}
			rows[i].cells[0] = holdingCell;
		}
		gridBounds.center -= Vector3.right*cellSize.x;
	}

	public void MoveDown(){
		// Row 0 holds the highest cells, so moving down wraps the top row to just below the bottom
		// row and makes it the last row.
		holdingRow = rows[0];
		///Each cell in the holding row must move down
		for(int i = 0; i < holdingRow.cells.Length; i ++){
			holdingRow.cells[i].transform.position -= Vector3.up*rowCount*cellSize.y;
			holdingRow.cells[i].cellBounds.center = holdingRow.cells[i].transform.position;
		}
		for(int i = 0; i < rows.Length-1; i ++){
			rows[i] = rows[i+1];
		}
		rows[rowCount-1] = holdingRow;		
		gridBounds.center -= Vector3.up*cellSize.y;
	}

	public void MoveUp(){
		holdingRow = rows[rowCount-1];
		///Each cell in the holding row must move up
		for(int i = 0; i < holdingRow.cells.Length; i ++){
			holdingRow.cells[i].transform.position += Vector3.up*rowCount*cellSize.y;
			holdingRow.cells[i].cellBounds.center = holdingRow.cells[i].transform.position;
		}
		for(int i = rows.Length-1; i > 0; i --){
			rows[i] = rows[i-1];
		}
		rows[0] = holdingRow;		
		gridBounds.center += Vector3.up*cellSize.y;
	}
}
