/*
 * Each frame, copies this scene's start-line transforms into the AllWayPoints component on the
 * object named "Precalculate".
 */
using ModTool.Interface;
using UnityEngine;

public class CityStartingWaypoints : ModBehaviour
{
    private AllWayPoints AWP;

    public Transform[] StartlinePoints;
    public Transform[] OncomingStartlinePoints;

    private void Start()
    {
        
    }

    private void Update()
    {
        AWP = GameObject.Find("Precalculate").GetComponent<AllWayPoints>();

        // The loop length comes from AllWayPoints' arrays, so StartlinePoints needs at least that
        // many entries.
        for (int i = 0; i < AWP.StartingPoints.Length; i++)
        {
            AWP.StartingPoints[i] = StartlinePoints[i];
        }

        for (int i = 0; i < AWP.OncomingStartingPoints.Length; i++)
        {
            AWP.OncomingStartingPoints[i] = OncomingStartlinePoints[i];
        }
    }
}
