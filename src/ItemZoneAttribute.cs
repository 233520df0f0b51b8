/*
 * Empty property attribute; it holds no settings, only a marker.
 */
using UnityEngine;

public class ItemZoneAttribute : PropertyAttribute
{
	public ItemZoneAttribute()
	{
	}
}
