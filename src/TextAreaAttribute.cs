/*
 * Empty property attribute; only its presence on a field counts.
 */
using UnityEngine;

public class TextAreaAttribute : PropertyAttribute
{
	public TextAreaAttribute()
	{
	}
}
