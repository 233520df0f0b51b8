/*
 * Data-free property attribute; applying it is its only meaning.
 */
using UnityEngine;

public class TrickAttribute : PropertyAttribute
{
	public TrickAttribute()
	{
	}
}
