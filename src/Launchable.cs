using UnityEngine;

/// <summary>
/// Launching with a linear velocity only.
/// </summary>
public interface ILaunchable  
{
    void Launch(Vector2 velocity);
}

//Class implementing ILaunchable to allow for default launching. But Launchable also requires Destroy()
//which is the different effect between an arrow cube and a bomb.
public abstract class Launchable: MonoBehaviour, ILaunchable
{
    private float _creationTime;
    //Prevent creation time from being set by anything after initialization.
    public float creationTime { get {return this._creationTime; } }
    public abstract void Destroy();
    public abstract void Slice();

    void Awake()
    {
        // Recorded on spawn; Destroyer compares against it to ignore objects for their first
        // second.
        this._creationTime = Time.time;
    }

    //Needed to launch an object without any other attributes.
    public void Launch(Vector2 linearVelocity) {
        //Check position to flip the launch so objects on the right side are launched to the left.
        if (transform.position.x > 0) {
            //-1 to flip horizontal component, 1 to keep the vertical component.
            linearVelocity *= new Vector2(-1, 1);
        }
        // Objects on the right are sent left and objects on the left are sent right, so all head
        // toward the center.
        GetComponent<Rigidbody2D>().velocity = linearVelocity;
    }

    //Needed to launch an object with angular velocity. This helper just sets the angular velocity in rigidbody before
    //properly launching the object.
    public void Launch(Vector2 linearVelocity, float angularVelocity) {
        // Angular velocity is set before the linear launch, and a right-side flip does not change
        // the spin.
        this.GetComponent<Rigidbody2D>().angularVelocity = angularVelocity;
        Launch(linearVelocity);
    }

}
