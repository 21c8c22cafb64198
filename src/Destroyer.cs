using UnityEngine;

//Class designed to be placed at the left, right and bottom sides of the camera so that
//objects flying out of view will be destroyed.
public class Destroyer: MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision) {
        Launchable launchable = collision.GetComponent<Launchable>();
        //If it is a launchable, check to make sure it was launched before destroying it.
        if (launchable != null) {
            // Launchables spawn below the bottom destroyer, so anything younger than one second is
            // ignored to avoid destroying it on spawn.
            if (launchable.creationTime + 1 < Time.time) {
                launchable.Destroy();
            }
        }
        else {
            // Non-launchables are removed after a one second delay.
            Destroy(collision.gameObject, 1);
        }
    }
}
