/*
 * Property attribute without fields; only its presence is readable.
 */
using UnityEngine;

public class ItemPatternPresetAttribute : PropertyAttribute
{
	public ItemPatternPresetAttribute()
	{
	}
}
