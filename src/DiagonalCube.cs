/*
 * Places a diagonal arrow cube at its start position and rotates it about Z by a quarter turn for
 * each diagonal direction, with north-west at zero.
 */
using UnityEngine;

public class DiagonalCube: Cube
{
    public override void InitializeCube(CubeDirection cubeDirection, Vector3 startPos) {
        var angle = 0f;
        // Each 90-degree step turns the cube counter-clockwise, following the direction order
        // north-west, south-west, south-east, north-east.
        switch (cubeDirection) {
            case CubeDirection.NORTH_WEST:
                angle = 0f;
                break;
            case CubeDirection.SOUTH_WEST:
                angle = 90f;
                break;
            case CubeDirection.SOUTH_EAST:
                angle = 180f;
                break;
            case CubeDirection.NORTH_EAST:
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
