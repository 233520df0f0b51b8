/*
 * Extension methods that read and write a particle system's emission rate through its emissionRate
 * property.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
#region GET
	public static float GetEmissionRate(this ParticleSystem particleSystem)
	{
		return particleSystem.emissionRate;
	}
#endregion

#region SET
	public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
	{
	}

	public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
	{
		particleSystem.emissionRate = emissionRate; 
	}
#endregion
}
