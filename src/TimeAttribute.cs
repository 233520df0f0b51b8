/*
 * Property attribute without data; it serves only as a marker.
 */
using UnityEngine;

public class TimeAttribute : PropertyAttribute
{
	public TimeAttribute()
	{
	}
}
