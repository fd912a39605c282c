/*
 * A component holding whether cars may spawn and two arrays of start transforms.
 */
using ModTool.Interface;
using UnityEngine;

public class AllWayPoints : ModBehaviour
{
    public bool CanSpawnCar = true;

    public Transform[] StartingPoints;
    public Transform[] OncomingStartingPoints;
}
