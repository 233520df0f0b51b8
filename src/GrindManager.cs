/*
 * Singleton, also running in edit mode, that holds the shared grind point and grind surface lists.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GrindManager : Singleton<GrindManager> {

	public List<GrindPoint> grindPoints;
	public List<GrindSurface> grindSurfaces;

}
