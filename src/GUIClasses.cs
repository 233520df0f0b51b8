/*
 * Holds serializable groups of NGUI references, chiefly a row list that pools UIRow objects cloned
 * from a prefab. A typical refill calls Reset to rewind the rowCount cursor, then InsertRow once
 * per entry, which either reuses an existing row or clones a new one, then DisableUnused to hide
 * the rows past the cursor. Width limits come from the container widget's width minus
 * maxWidthPadding. RepositionTable lays the table out and snaps its children to whole units.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class UIElement {
	public GameObject obj;
	public Transform trans;
	public Vector3 startPosition;
	public UISprite sprite;
	public UILabel label;
	public UIButton button;
	public GuiAnimateObject animation;
}

[System.Serializable]
public class UIList {
	
	public string rowName;
	public int maxWidthPadding = 160;
	public GameObject listObj;
	public Transform listTrans;
	public GameObject rowPrefab;
	public UIGrid grid;
	public UITable table;
	public Transform containerWidget;
	public GameObject emptyMessage;
	
	public List<UIRow> rows;
	/// <summary>
	/// Number of rows filled since the last Reset or DeleteRows; rows at or past this index are
	/// left over from earlier passes.
	/// </summary>
	public int rowCount;

	public UIRow InsertRow(string label, bool disabled) {
		return InsertRow(label, string.Empty, disabled, null);
	}
	public UIRow InsertRow(string label, string sublabel, bool disabled=false, string url=null, bool isTwitterHandle=false) {
		UIRow row = null;
		
		// Label width limit: an 800-wide container with the default padding of 160 gives 640, and
		// with no container the limit is 0.
		int maxWidth = (containerWidget != null) ? containerWidget.GetComponent<UIWidget>().width - maxWidthPadding : 0;
		// Once the cursor passes the pool a new row is cloned; otherwise the row at the cursor is
		// relabeled in place.
		if (this.rowCount >= rows.Count) {
			row = NewRow(label, sublabel, disabled, maxWidth, url, isTwitterHandle);
		}
		else {
			row = rows[rowCount].UpdateLabels(label, sublabel, disabled, maxWidth, url, isTwitterHandle);
		}
		rowCount++;
		return row;
	}

	public UIRow NewRow(string label, string sublabel, bool disabled=false, int maxWidth=0, string url=null, bool isTwitterHandle=false) {
		GameObject clone = (GameObject) GameObject.Instantiate(rowPrefab, Vector3.zero, Quaternion.identity);
		UIRow row = clone.GetComponent<UIRow>();
		
		row.trans.parent = listTrans;
		row.trans.localRotation = Quaternion.identity;
		row.trans.localScale = Vector3.one;
		row.trans.localPosition = Vector3.zero;
		ChangeLayer(row.trans, listTrans.gameObject.layer);
		
		row.obj.name = rowName + " "+ rows.Count +": "+label;
		row.UpdateLabels(label, sublabel, disabled, maxWidth, url, isTwitterHandle);
		
		
		if (row.background != null && containerWidget != null) {
			row.background.leftAnchor.target = containerWidget;
			row.background.rightAnchor.target = containerWidget;
			row.background.updateAnchors = UIRect.AnchorUpdate.OnStart;
			
			// rows.Count is this row's index before it is added, so every second row (index 1, 3,
			// ...) gets a nearly transparent background.
			if (rows.Count % 2 != 0) row.background.color = new Color(0,0,0,0.01f);
		}
		
		rows.Add(row);
		return row;
	}
	
	
	public void ShowRows(bool show) {
		foreach (UIRow row in rows) {
			row.obj.SetActive(show);
		}
	}
	
	public void DeleteRows() {
		// Children are gathered first and destroyed afterwards, so the transform hierarchy is not
		// changed while it is being enumerated. Only children carrying a UIRow are removed.
		List<GameObject> children = new List<GameObject>(); 
		foreach (Transform child in this.listTrans) {
			if (child.GetComponent<UIRow>() != null) { children.Add(child.gameObject); }
		}
		children.ForEach(child => GameObject.DestroyImmediate(child));
		rows.Clear();
		rowCount = 0;
	}
	
	public void Reset() {
		rowCount = 0;
	}
	
	public void DisableUnused() {
		for (int i = rowCount; i < rows.Count; i++) {
			rows[i].obj.SetActive(false);
		}
	}
	
	public void UpdateLabelWidths() {
		int maxWidth = (containerWidget != null) ? (containerWidget.GetComponent<UIWidget>().width - maxWidthPadding) : 0;
		for (int i = 0; i < rows.Count; i++) {
			rows[i].UpdateWidth(maxWidth);
		}
		RepositionTable();
	}
	
	public void RepositionTable() {
		if (table == null) { return; }
		
		if (containerWidget != null && containerWidget.GetComponentsInChildren<UIWidget>().Length > 0) {
			// Anchors are updated and the table repositioned twice, so the second pass lays out
			// against anchors refreshed after the first.
			containerWidget.SendMessage("UpdateAnchors");
			table.Reposition();
			containerWidget.SendMessage("UpdateAnchors");
			table.Reposition();
		}
		
		List<Transform> children = table.GetChildList();
		foreach (Transform t in children) {
			Vector3 pos = t.localPosition;
			t.localPosition = NGUITools.Round(pos);
		}
	}
	
	public void ChangeLayer(Transform trans, int layer) {
		trans.gameObject.layer = layer;
		foreach (Transform child in trans) {
			ChangeLayer(child, layer);
		}
	}
}
