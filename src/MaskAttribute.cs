/*
 * Empty property attribute; it marks a field and nothing more.
 */
using UnityEngine;

public class MaskAttribute : PropertyAttribute
{
	public MaskAttribute()
	{
	}
}
