/*
 * Checks swipes against arrow cubes and bombs as this object's trigger passes through them.
 * Touching a bomb slices it at once. For a cube, the entry position is stored under the cube's
 * instance ID. On exit, the heading from entry to exit is compared with a window around the cube's
 * direction, the cube is sliced only if it falls inside, and the tracking entry is then dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchController: MonoBehaviour
{
    /// <summary>
    /// For example, 20 gives a 40-degree window: NORTH then accepts headings above 70 up to 110.
    /// </summary>
    [Tooltip("Number of degrees +/- a slice can cut the cube off the true direction. More deviation gives more slicing angle.")]
    [Range(0, 45)]
    public int sliceAngleDeviation; 

    /// <summary>
    /// Keyed by the instance ID of the cube's GameObject, so each cube has at most one slice
    /// pending.
    /// </summary>
    private Dictionary<int, Slice> sliceTracking = new Dictionary<int, Slice>();

    //Class used to track trajectory for an arrow cube slice.
    private class Slice
    { 
        private Vector2 sliceEnter;
        private Vector2 sliceExit;
        /// <summary>
        /// Stays NaN until SetSliceExit runs, and every comparison with NaN is false.
        /// </summary>
        private float sliceAngle = float.NaN;

        public Slice(Vector2 sliceEnter) {
            this.sliceEnter = sliceEnter;
        }

        public Vector2 GetSliceEnter() {
            return sliceEnter;
        }

        public void SetSliceEnter(Vector2 sliceEnter) {
            this.sliceEnter = sliceEnter;
        }

        public Vector2 GetSliceExit() {
            return sliceExit;
        }

        public void SetSliceExit(Vector2 sliceExit) {
            // Atan2 of the exit minus the entry gives the swipe heading, with 0 to the right, 90
            // upward and ±180 to the left. For example, a down-right move of (1, -1) gives -45,
            // which is stored as 315.
            this.sliceExit = sliceExit;
            //Translate slice exit to be 0 at the origin by subtracting slice enter off both x and y.
            sliceAngle = Mathf.Atan2(this.sliceExit.y - sliceEnter.y, this.sliceExit.x - sliceEnter.x) * Mathf.Rad2Deg;

            //Slice Angles range from -180 to 180. This gives the full 0 to 360.
            if (sliceAngle < 0)
                sliceAngle += 360;
        }

        public float GetSliceAngle() {
            return sliceAngle;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        switch (collider.tag) {
            case "Cube":
                // The entry point is this object's own position, not the point of contact with the
                // cube.
                Slice slice = new Slice(this.transform.position);
                // Re-entering a cube replaces its stored slice, so the angle is measured from the
                // latest entry.
                if (sliceTracking.ContainsKey(collider.gameObject.GetInstanceID())) {
                    sliceTracking[collider.gameObject.GetInstanceID()] = slice;
                }
                else {
                    sliceTracking.Add(collider.gameObject.GetInstanceID(), slice);
                }
                break;
            case "Bomb":
                // Bombs have no direction, so any contact slices them.
                collider.GetComponent<Launchable>().Slice();
                break;
        }
    }

    private void OnTriggerExit2D(Collider2D collider) {
        switch (collider.tag) {
            //Note Tag Cube includes the normal and diagonal cube.
            case "Cube": {
                    Slice slice;
                    // TryGetValue leaves slice null for a cube that has no tracked entry.
                    sliceTracking.TryGetValue(collider.gameObject.GetInstanceID(), out slice);
                    //Slice is null when the slice never entered the cube initially.
                    //In this scenario nothing happens.
                    if (slice != null) {
                        slice.SetSliceExit(this.transform.position);

                        float startAngle = 0;
                        float endAngle = 0;
                        // Target headings run counter-clockwise from EAST at 0 in 45-degree steps.
                        // A swipe must move the way the direction names, e.g. NORTH wants an
                        // upward swipe near 90.
                        Cube.CubeDirection cubeDirection = collider.GetComponent<Cube>().GetCubeDirection();
                        switch (cubeDirection) {
                            case Cube.CubeDirection.NORTH:
                                startAngle = 90 - sliceAngleDeviation;
                                endAngle = 90 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.NORTH_WEST:
                                startAngle = 135 - sliceAngleDeviation;
                                endAngle = 135 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.WEST:
                                startAngle = 180 - sliceAngleDeviation;
                                endAngle = 180 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.SOUTH_WEST:
                                startAngle = 225 - sliceAngleDeviation;
                                endAngle = 225 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.SOUTH:
                                startAngle = 270 - sliceAngleDeviation;
                                endAngle = 270 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.SOUTH_EAST:
                                startAngle = 315 - sliceAngleDeviation;
                                endAngle = 315 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.EAST:
                                //East wraps around 0 degrees.
                                startAngle = 360 - sliceAngleDeviation;
                                // EAST straddles 0/360, so its start angle is larger than its end
                                // angle.
                                endAngle = 0 + sliceAngleDeviation;
                                break;
                            case Cube.CubeDirection.NORTH_EAST:
                                startAngle = 45 - sliceAngleDeviation;
                                endAngle = 45 + sliceAngleDeviation;
                                break;
                        }

                        //East case is split in two so we assume 360 to 0 to be one range.
                        if (cubeDirection == Cube.CubeDirection.EAST) {
                            // Either half of the window is enough for EAST: with a deviation of
                            // 20, both 345 (above 340) and 10 (at most 20) pass.
                            if (slice.GetSliceAngle() > startAngle || slice.GetSliceAngle() <= endAngle)
                                collider.GetComponent<Launchable>().Slice();
                        }
                        else {
                            // The window is open at its low edge and closed at its high edge. With
                            // a deviation of 20, NORTH accepts 70 < angle ≤ 110, so exactly 70
                            // fails.
                            if (slice.GetSliceAngle() > startAngle && slice.GetSliceAngle() <= endAngle)
                                collider.GetComponent<Launchable>().Slice();
                        }
                        // Removed whether or not the cube was sliced, so the next pass through the
                        // cube starts fresh.
                        sliceTracking.Remove(collider.gameObject.GetInstanceID());
                    }
                    break;
                }
        }
    }
}
