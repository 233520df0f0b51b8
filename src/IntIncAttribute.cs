/*
 * Data-free property attribute; only applying it to a field carries meaning.
 */
using UnityEngine;

public class IntIncAttribute : PropertyAttribute
{
	public IntIncAttribute()
	{
	}
}
