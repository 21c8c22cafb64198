/*
 * A bomb that can be launched: slicing it plays the bomb sound, costs one health, then removes the
 * bomb but lets its particles outlive it.
 */
using UnityEngine;
using TMPro;

public class Bomb : Launchable
{
    public override void Destroy() {
        ParticleSystem particles = gameObject.GetComponentInChildren<ParticleSystem>();
        // The particle system is detached first so it is not destroyed with the bomb; the stopped
        // system is removed two seconds later.
        particles.transform.parent = null;
        particles.Stop();
        Destroy(gameObject);
        Destroy(particles.gameObject, 2f);
    }

    public override void Slice() {
        GameObject.FindWithTag("BombAudio").GetComponent<AudioSource>().Play();
        GameController.GetInstance().TakeDamage();
        Destroy();
    }
}
