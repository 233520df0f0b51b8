/*
 * Data-free property attribute; applying it to a field is everything.
 */
using UnityEngine;

public class LocalizeAttribute : PropertyAttribute
{
	public LocalizeAttribute()
	{
	}
}
