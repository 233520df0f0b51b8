/*
 * Empty property attribute; marking a field is its whole content.
 */
using UnityEngine;

public class ItemMaskAttribute : PropertyAttribute
{
	public ItemMaskAttribute()
	{
	}
}
