/*
 * Each physics step, moves this object to the main camera's position without changing its
 * rotation.
 */
using ModTool.Interface;
using UnityEngine;

public class FollowCamera : ModBehaviour
{
    void FixedUpdate()
    {
        transform.position = Camera.main.transform.position;
    }
}
