/*
 * Declares component types that tag objects. Five types carry no data, two waypoint types carry a
 * CanSpawnCar flag and ObjectID holds a string.
 */
using ModTool.Interface;

public class CarID : ModBehaviour
{

}

public class FailSafePosID : ModBehaviour
{

}

public class FinishID : ModBehaviour
{
    private UnityEngine.GameObject MainObject;
    /// <summary>
    /// On Start, registers this GameObject as the FinishBlock of the first PreCalculate found in
    /// the scene.
    /// </summary>
    private void Start()
    {
        MainObject = UnityEngine.Object.FindObjectOfType<PreCalculate>().gameObject;
        MainObject.GetComponent<PreCalculate>().FinishBlock = gameObject;
    }
}
public class ObjectID : ModBehaviour
{
    public string GOID;
}
public class OncomingWPID : ModBehaviour
{
    public bool CanSpawnCar = true;
}

public class TrafficColliderID : ModBehaviour
{

}
public class TrafficLightID : ModBehaviour
{

}

public class TrafficObstacleID : ModBehaviour
{

}
public class WayPointID : ModBehaviour
{
    public bool CanSpawnCar = true;
}
