/*
 * Data-free property attribute; it is only a marker on a field.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
	public ReadOnlyAttribute()
	{
	}
}
