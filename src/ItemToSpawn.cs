/*
 * Describes one queued spawn: zone, item and prefab indices plus a pose. The pose is stored as
 * plain floats and exposed through position and rotation properties that pack and unpack them.
 */
using UnityEngine;

public struct ItemToSpawn
{
    public int zoneIndex;

	public int itemIndex;
    public int prefabIndex;

	public float x;
	public float y;
	public float z;

	public float rx;
	public float ry;
	public float rz;
	public float rw;

	public bool patternHasExcludes;

    /// <summary>
    /// The this() call zeroes every field first, which C# requires before a struct constructor may
    /// use the property setters; this form always uses the first prefab.
    /// </summary>
    public ItemToSpawn(int itemIndexNew, Vector3 positionNew) : this()
	{
        zoneIndex = -1;

        itemIndex = itemIndexNew;
		prefabIndex = 0;
		
		position = positionNew;
		rotation = Quaternion.identity;

		patternHasExcludes = false;
	}

    public ItemToSpawn(int zoneIndexNew, int itemIndexNew, int prefabIndexNew, Vector3 positionNew) : this()
	{
        zoneIndex = zoneIndexNew;

        itemIndex = itemIndexNew;
        prefabIndex = prefabIndexNew;

		position = positionNew;
		rotation = Quaternion.identity;

		patternHasExcludes = false;
	}

    public ItemToSpawn(int zoneIndexNew, int itemIndexNew, int prefabIndexNew, Vector3 positionNew, Quaternion rotationNew, bool patternHasExcludesNew = false) : this()
	{
        zoneIndex = zoneIndexNew;

        itemIndex = itemIndexNew;
        prefabIndex = prefabIndexNew;

		position = positionNew;
		rotation = rotationNew;

		patternHasExcludes = patternHasExcludesNew;
	}

	public Vector3 position
	{
		// Each read builds a new value, so changing a component of the returned Vector3 does not
		// change the stored fields.
		get { return new Vector3(x, y, z); } set { x = value.x; y = value.y; z = value.z; }
	}

	public Quaternion rotation
	{
		get { return new Quaternion(rx, ry, rz, rw); } set { rx = value.x; ry = value.y; rz = value.z; rw = value.w; }
	}
}
