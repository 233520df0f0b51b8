/*
 * Writes a per-vertex color array into the MeshFilter's shared mesh, optionally filling every
 * entry with one global color first. GetVertexColors sizes the array to the mesh's vertex count,
 * which mesh.colors requires. UpdateVertexColors pushes the array to the mesh, and the color and
 * alpha setters call it right away. Because the mesh is shared, the change reaches every object
 * using it, including in edit mode.
 */
using UnityEngine;

/*
	Allows all filtered vertices to be globally set to a color
*/

[ExecuteInEditMode]
public class VertexColorGlobal : MonoBehaviour
{
    //Variables
	public Color[] vertexColors; 

    public Mesh thisMesh;
	public bool setAllToGlobal = false;
	public Color globalColor;
    public bool updateOnEnable = false;

	//Events
	private void OnEnable()
    {
        if (updateOnEnable)
        {
            UpdateVertexColors();
        }
	}
    //Custom initialization
    public void Init()
    {
        // sharedMesh is the mesh asset itself, so no per-object copy is made.
        thisMesh = GetComponent<MeshFilter>().sharedMesh;
        thisMesh.MarkDynamic();
    }

    [ExposeMethodInEditorAttribute]
    public void GetVertexColors()
    {
        if (thisMesh == null) { Init(); }
        // A new array holds default colors (all components zero) until it is filled.
        vertexColors = new Color[thisMesh.vertices.Length];
    }

	[ExposeMethodInEditorAttribute]
	public void UpdateVertexColors()
	{
        //Init if needed
        if (thisMesh == null) { Init(); }

		if(setAllToGlobal)
		{
			for(int c = 0; c < vertexColors.Length; c++)
			{	
				vertexColors[c] = globalColor;
			}
		}

        thisMesh.colors = vertexColors;
	}

    public Color color
    {
        get { return globalColor; }
        set { globalColor = value; UpdateVertexColors(); }
    }

    public float alpha
    {
        get
        {
            return globalColor.a;
        }

        set
        {
            globalColor.a = value;
            UpdateVertexColors();
        }
    }
}
