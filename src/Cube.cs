/*
 * Base for arrow cubes. Each subclass turns a direction into a rotation. Slicing a cube scores
 * points and leaves a particle burst. A cube destroyed without being sliced costs one health.
 */
using UnityEngine;

public abstract class Cube: Launchable
{
    /// <summary>
    /// Set by InitializeCube and read through GetCubeDirection by the slice check, which decides
    /// from it which swipe angles count.
    /// </summary>
    protected CubeDirection cubeDirection;

    public enum CubeDirection
    {
        /// <summary>
        /// The order matters: GameController picks 0 to 3 for straight cubes and adds 4 for
        /// diagonal ones, so the four straight directions must come first.
        /// </summary>
        NORTH, WEST, SOUTH, EAST, 
        NORTH_WEST, SOUTH_WEST, SOUTH_EAST, NORTH_EAST
    }

    public enum CubeType
    {
        DIAGONAL, STRAIGHT
    }
    
    public abstract void InitializeCube(CubeDirection cubeDirection, Vector3 startPos);

    public CubeDirection GetCubeDirection() {
        return cubeDirection;
    }

    public override void Destroy() {
        Destroy(gameObject);
        // Once the game is over, the damage sound is skipped, but the damage is still taken.
        if (!GameController.GetInstance().IsGameOver()) {
            GameObject.FindWithTag("DamageAudio").GetComponent<AudioSource>().Play();
        }
        GameController.GetInstance().TakeDamage();
    }

    public override void Slice() {
        ParticleSystem particles = gameObject.GetComponentInChildren<ParticleSystem>();
        particles.transform.parent = null;
        particles.Play();
        Destroy(gameObject);
        Destroy(particles.gameObject, 2f);
        GameObject.FindWithTag("ScoreAudio").GetComponent<AudioSource>().Play();
        ScoreController.GetInstance().AddToScore(10);
    }

}
