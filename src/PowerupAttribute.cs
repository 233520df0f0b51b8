/*
 * Property attribute with no fields; its presence is the signal.
 */
using UnityEngine;

public class PowerupAttribute : PropertyAttribute
{
	public PowerupAttribute()
	{
	}
}
