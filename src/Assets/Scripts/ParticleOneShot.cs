/*
 * Plays the attached particle system once, then destroys its game object after the system's set
 * duration.
 */
using UnityEngine;
using System.Collections;

public class ParticleOneShot : MonoBehaviour
{
	private float life_time;

    public void Play()
    {
        // The duration is read before playing and used as the wait in PlayParticle.
        life_time = this.gameObject.GetComponent<ParticleSystem>().duration;
        this.gameObject.GetComponent<ParticleSystem>().Play();
        StartCoroutine("PlayParticle");
    }

    IEnumerator PlayParticle()
    {
        yield return new WaitForSeconds(life_time);
        Destroy(this.gameObject);
    }
}
