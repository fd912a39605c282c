/*
 * Sets IsBraking while a collider named Car1, Car2 or Car3 enters this trigger and clears it on
 * any such exit. With two cars inside, the first exit clears it.
 */
using ModTool.Interface;
using UnityEngine;

public class CarTrigger : ModBehaviour
{
    public bool IsBrakeTrigger = true;
    public bool IsBraking = false;

    private void OnTriggerEnter(Collider other)
    {
        if(other.name == "Car1" || other.name == "Car2" || other.name == "Car3")
        {
            IsBraking = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Car1" || other.name == "Car2" || other.name == "Car3")
        {
            IsBraking = false;
        }
    }
}
