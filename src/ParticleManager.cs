/*
 * Plays the coin particle effect at a world position by moving coinTrans there and then starting
 * the coins system.
 */
using UnityEngine;

public class ParticleManager : Singleton<ParticleManager>
{
	public ParticleSystem coins;
	public Transform coinTrans;
	
	public void PlayCoins(Vector3 position)
	{
		coinTrans.position = position;
		coins.Play();
	}
}
