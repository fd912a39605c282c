/*
 * Each frame, puts this object 10 units up over the x/z position of the object named Player_Human
 * and copies only its yaw.
 */
using ModTool.Interface;
using UnityEngine;


public class FollowPlayer : ModBehaviour
{
    private Transform PlayerPos;
    private void Update()
    {
        if(GameObject.Find("Player_Human") != null)
        {
            PlayerPos = GameObject.Find("Player_Human").transform;
            transform.position = new Vector3(PlayerPos.position.x, 10, PlayerPos.position.z);
            transform.eulerAngles = new Vector3(0, PlayerPos.eulerAngles.y, 0);
        }
    }
}
