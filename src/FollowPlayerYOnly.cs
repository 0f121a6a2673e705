/*
 * After each frame's movement, this places the object at the player's height, pins X to fixedX and
 * keeps Z unchanged.
 */
using UnityEngine;

public class FollowPlayerYOnly : MonoBehaviour
{
    public Transform player;
    public float fixedX;

    void LateUpdate()
    {
        Vector3 newPos = transform.position;
        newPos.y = player.position.y;
        newPos.x = fixedX;
        transform.position = newPos;
    }
}
