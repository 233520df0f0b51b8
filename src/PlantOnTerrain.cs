using UnityEngine;

[ExecuteInEditMode]
public class PlantOnTerrain : MonoBehaviour 
{

	/// <summary>
	/// Raycast uses physics against the layer mask; Keypoint reads baked keypoint data.
	/// </summary>
	public enum Type
	{
		Raycast,
		Keypoint
	}

	public Type type;					// choose what kind of terrain to search for... raycast or keypoint (needs to be baked)
	public bool plantOnEnable = false;	// whether to plant after enabling
	public bool plantEveryFrame = false;// whether to plant every frame (required for dynamic terrain)
	public bool disableInChasm = false;	// hides the object if in a chasm

	public LayerMask raycastLayerMask;
	public bool rotateToNormal = false;
	public bool preserveDepth = false;	// keep the original z-pos
	public float heightFromTerrain = 0;
	public Vector3 positionOffset;
	public float rotateOffset = 0;		// when rotating, extra rotation

	public Transform rotateTrans;

	public PlantOnTerrain[] childPlants;

	public PopupNotification popup;
	
	private Transform thisTrans;
	private TerrainInfo terrainBelow;

	[HideInInspector]
	public bool planted = false;
	private bool checkSuccessful = false;

	void OnEnable() 
	{
		planted = false;
	}

	void OnDisable() 
	{
		popup = null;
	}

	void Init() 
	{
		thisTrans = transform;
		if (rotateTrans == null) 
		{
			rotateTrans = thisTrans;
		}
	}

	void Update()
	{
		if (!Application.isPlaying) 
		{
			return;
		}

		if (plantEveryFrame || (!planted && plantOnEnable)) 
		{
			Plant ();
		}
	}


	[ExposeMethodInEditor]
	public void Plant() 
	{
				
		// caching trans variable etc.
		if (thisTrans == null || rotateTrans == null) 
		{
			Init();
		}

		if (type == Type.Raycast) 
		{
			if (Application.isPlaying) 
			{
				// Ground ahead of the last generated vertex does not exist yet, so planting waits
				// instead of hiding the object.
				if (thisTrans.position.x > MeshGenerator.Instance.lastGeneratedVert.x) 
				{
					return;		// don't check if it's past the point where the terrain has been generated.
				}
			}
			terrainBelow = TerrainManager.GetTerrainBelowRay(thisTrans.position);
		}
		else if (type == Type.Keypoint) 
		{
			if (Application.isPlaying)
			{
				if (thisTrans.position.x > TerrainManager.keypoints.lastUsedPosition.x) 
				{
					return;		// don't check if it's past the point where the terrain has been generated.
				}
			}

			terrainBelow = TerrainManager.GetTerrainBelow(thisTrans.position);
		}
		
		// No ground below hides the object; since Update stops running on an inactive object, it
		// is not retried.
		if (!terrainBelow.found) 
		{
			gameObject.SetActive(false);
			return;
		}

		// we can now calculate the height we need.
		Vector3 pos = terrainBelow.position;

		if (rotateToNormal) 
		{
			// Faces the slope direction, then spins by rotateOffset around the local up.
			rotateTrans.rotation = Quaternion.LookRotation (terrainBelow.direction) * Quaternion.AngleAxis(rotateOffset, Vector3.up);

			// rotate the offset vector
			pos += rotateTrans.right * positionOffset.x;
			// The offset is applied in the rotated frame so the height follows the slope normal.
			pos += rotateTrans.up * (heightFromTerrain + positionOffset.y);
			pos += rotateTrans.forward * positionOffset.z;
		} 
		else 
		{
			pos += (Vector3.up * heightFromTerrain) + positionOffset;
		}

		if (preserveDepth) 
		{
			thisTrans.position = new Vector3 (pos.x, pos.y, thisTrans.position.z);
		} 
		else 
		{
			thisTrans.position = pos;
		}

		// Stops Update from replanting when only plantOnEnable is set; OnEnable clears it again.
		planted = true;

		// any children
		for (int i=0; i < childPlants.Length; i++) 
		{
			childPlants[i].Plant();
		}

		if (popup != null) 
		{
			popup.Show();
		}

		if (disableInChasm) 
		{
			if (TerrainManager.InChasm(thisTrans.position.x)) 
			{
				gameObject.SetActive(false);
			}
		}
	}
}
