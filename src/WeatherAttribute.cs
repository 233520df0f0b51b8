/*
 * Empty property attribute; it carries nothing beyond its presence.
 */
using UnityEngine;

public class WeatherAttribute : PropertyAttribute
{
	public WeatherAttribute()
	{
	}
}
