/*
 * Empty property attribute; only its presence on a field matters.
 */
using UnityEngine;

public class ColorAdjustAttribute : PropertyAttribute
{
	public ColorAdjustAttribute()
	{
	}
}
