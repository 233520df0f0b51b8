/*
 * Property attribute with no data; its presence is the only signal.
 */
using UnityEngine;

public class CompactAttribute : PropertyAttribute
{
	public CompactAttribute()
	{
	}
}
