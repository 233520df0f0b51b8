/*
 * Serializable value ranges in two forms: MinMax structs store both ends, and MinRange structs
 * store a start, a width and a useRange switch. When useRange is off, random returns min alone.
 * random draws each component with UnityEngine Random.Range, and Lerp maps a 0 to 1 value into the
 * range.
 */
using UnityEngine;

#region MinMax
[System.Serializable]
public struct MinMaxInt{
	public int min, max;
	
	public MinMaxInt(int newmin, int newmax){
		min = newmin;
		max = newmax;
	}
	
	public float range{
		// Returned as a float even though both ends are int.
		get{return max - min;}
	}
	
	public int random{
		// Integer Random.Range excludes max, so (1, 4) yields 1, 2 or 3; the float versions can
		// return max.
		get{return Random.Range(min, max);}
	}
	
	public override string ToString(){
		return string.Format("{0} - {1}", min, max);
	}
}

[System.Serializable]
public struct MinMaxFloat{
	public float min, max;
	
	public MinMaxFloat(float newmin, float newmax){
		min = newmin;
		max = newmax;
	}
	
	public float range{
		get{return max - min;}
	}
	
	public float random{
		get{return Random.Range(min, max);}
	}

	public float Lerp(float value){
		// Clamped: values outside 0 to 1 give min or max.
		return Mathf.Lerp(min, max, value);
	}

	public float LerpUnclamped(float value){
		// Not clamped: min 2, max 6 and value 1.5 give 8.
		return min + range*value;
	}
	
	public override string ToString(){
		return string.Format("{0} - {1}", min, max);
	}

	public float Scale(float value){
		// Inverse of Lerp, clamped to 0..1: with min 2 and max 6, value 4 gives 0.5 and value 10
		// gives 1.
		return Mathf.Clamp01((value-min)/range);
	}
}
[System.Serializable]
public struct MinMaxVector2{
	public Vector2 min, max;
	public MinMaxVector2(Vector2 minNew, Vector2 maxNew){
		min = minNew;
		max = maxNew;
	}
	public Vector2 range{
		get{return max - min;}
	}
	public Vector2 random{
		get{
			Vector2 value = Vector2.zero;
			value.x = Random.Range(min.x, max.x);
			value.y = Random.Range(min.y, max.y);
			return value;
		}
	}
	public Vector2 Lerp(float value){
		// Not clamped, so value 2 lands one range beyond max.
		return min + range*value;
	}
}
[System.Serializable]
public struct MinMaxVector3{
	public Vector3 min, max;
	
	public MinMaxVector3(Vector3 minNew, Vector3 maxNew){
		min = minNew;
		max = maxNew;
	}

	public Vector3 range{
		get{return max - min;}
	}
	
	public Vector3 random{
		get{
			Vector3 value = Vector3.zero;
			value.x = Random.Range(min.x, max.x);
			value.y = Random.Range(min.y, max.y);
			value.z = Random.Range(min.z, max.z);
			return value;			
		}
	}

	/// <summary>
	/// Returns Vector3, so the z of the result is kept.
	/// </summary>
	public Vector3  Lerp(float value){ 
		// Unclamped, like MinMaxVector2.Lerp.
		return min + range*value;
	}
}
#endregion

#region MinRange
[System.Serializable]
public struct MinRangeInt{
	public bool useRange;
	public int min;
	public int range;

	public MinRangeInt(int newmin, int newrange){
		useRange = true;
		min = newmin;
		range = newrange;
	}
	public MinRangeInt(bool useRangeNew, int minNew, int rangeNew){
		useRange = useRangeNew;
		min = minNew;
		range = rangeNew;
	}
	public int max{
		get{ return min + range;}
		// Setting max keeps min and rewrites range: with min 3, setting max to 10 gives range 7.
		set{ range = value - min;}
	}
	public int random{
		get{
			if(useRange){
				// As with MinMaxInt, the upper end min + range is excluded; with useRange false
				// the result is always min.
				return Random.Range(min, min + range);
			}
			return min;
		}
	}
	
	public override string ToString(){
		// Prints min and the width, not the upper end.
		return string.Format("{0} - {1}", min, range);
	}
}
[System.Serializable]
public struct MinRangeFloat{
	public bool useRange;
	public float min;
	public float range;
	
	public MinRangeFloat(float newmin, float newrange){
		useRange = true;
		min = newmin;
		range = newrange;
	}

	public MinRangeFloat(bool useRangeNew, float newmin, float newrange){
		useRange = useRangeNew;
		min = newmin;
		range = newrange;
	}

	public float random{
		get{
			if(useRange){
				return Random.Range(min, min + range);
			}
			return min;
		}
	}

	public float Lerp(float value){
		// Clamped like MinMaxFloat.Lerp, and it ignores useRange.
		return Mathf.Lerp(min, min + range, value);
	}
	
	public override string ToString(){
		return string.Format("{0} - {1}", min, range);
	}
}
[System.Serializable]
public struct MinRangeVector2{
	public bool useRange;
	public Vector2 min;
	public Vector2 range;
		
	public MinRangeVector2(Vector2 minNew, Vector2 rangeNew){
		useRange = true;
		min = minNew;
		range = rangeNew;
	}
	public MinRangeVector2(bool useRangeNew, Vector2 minNew, Vector2 rangeNew){
		useRange = useRangeNew;
		min = minNew;
		range = rangeNew;
	}
	
	public Vector2 random{
		get{
			if(useRange){
				Vector2 newRand = Vector2.zero;
				newRand.x = Random.Range(min.x, min.x + range.x);
				newRand.y = Random.Range(min.y, min.y + range.y);
				return newRand;
			}
			return min;
		}
	}
}
[System.Serializable]
public struct MinRangeVector3{
	public bool useRange;
	public Vector3 min;
	public Vector3 range;
	
	public MinRangeVector3(Vector3 minNew, Vector3 rangeNew){
		useRange = true;
		min = minNew;
		range = rangeNew;
	}
	public MinRangeVector3(bool useRangeNew, Vector3 minNew, Vector3 rangeNew){
		useRange = useRangeNew;
		min = minNew;
		range = rangeNew;
	}

	public Vector3 random{
		get{
			if(useRange){
				Vector3 newRand = Vector3.zero;
				// Each axis is drawn on its own, so the result lies anywhere in the box from min
				// to min + range.
				newRand.x = Random.Range(min.x, min.x + range.x);
				newRand.y = Random.Range(min.y, min.y + range.y);
				newRand.z = Random.Range(min.z, min.z + range.z);
				return newRand;
			}
			return min;
		}
	}
}

#endregion
