using UnityEngine;

[ExecuteInEditMode] //makes the script run in editor
public class Stars : MonoBehaviour {
    ParticleSystem thisParticleSystem; //the particle system this script is attached to
    ParticleSystem.Particle[] particleList; //the list of particles in this particle system
    
    /// <summary>
    /// The delay gives the particle system time to spawn its particles, since the array below is
    /// sized from the live count.
    /// </summary>
    void Start()
    {
        Invoke( "ColorStars", 0.1f );
    }

    void ColorStars()
    {
        thisParticleSystem = GetComponent<ParticleSystem>(); //gets the particle system this script is attached to
        particleList = new ParticleSystem.Particle[thisParticleSystem.particleCount]; //creates an array the size of the number of particles
        thisParticleSystem.GetParticles(particleList); //gets all the particles and puts them in the array just created

        for (int i = 0; i < particleList.Length; i++)
        {

            int chance = UnityEngine.Random.Range(0, 100);
            Color starColor = Color.white;

            // About 3% of stars turn reddish and 2% bluish; the rest stay white.
            if (chance < 3)
            {
                starColor = new Color(1.0f, 0.5f, 0.5f, 1.0f);
            }
            else if (chance < 5)
            {
                starColor = new Color(0.5f, 0.5f, 1.0f, 1.0f);
            }

            // Each star gets a random brightness from 0.1 to 1 whatever its hue.
            starColor = new Color( starColor.r, starColor.g, starColor.b, UnityEngine.Random.Range( 0.1f, 1f ) );

            particleList[i].color = starColor;
        }
        
        thisParticleSystem.SetParticles(particleList, thisParticleSystem.particleCount); //apply the color changes to all the particles
    }
}
