/*
 * Places a straight arrow cube at its start position and rotates it about Z by 90 degrees per
 * direction, going counter-clockwise from north at zero.
 */
using UnityEngine;

public class StraightCube : Cube
{
    public override void InitializeCube(CubeDirection cubeDirection, Vector3 startPos) {
        var angle = 0f;
        // A direction that is not straight leaves the angle at 0 but is still stored.
        switch (cubeDirection) {
            case CubeDirection.NORTH:
                angle = 0f;
                break;
            case CubeDirection.WEST:
                angle = 90f;
                break;
            case CubeDirection.SOUTH:
                angle = 180f;
                break;
            case CubeDirection.EAST:
                angle = 270f;
                break;
        }

        this.cubeDirection = cubeDirection;
        gameObject.transform.position = startPos;
        Quaternion targetRotation = new Quaternion() {
            eulerAngles = new Vector3(0, 0, angle)
        };
        gameObject.transform.rotation = targetRotation;
    }
}
