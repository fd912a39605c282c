/*
 * Loops four groups of cars along their local z axis between -55 and 55. Two groups move toward
 * negative z and two toward positive z, each at its own speed field. Only the first group adapts
 * its speed: a forward raycast picks 1 or 10 as the target for CarSpeed.
 */
using ModTool.Interface;
using UnityEngine;

public class CrossRoadCars : ModBehaviour
{
    public Transform[] CarsPos;
    public Transform[] CarsPos2;
    public Transform[] OpposingCarsPos;
    public Transform[] OpposingCarsPos2;
    public float CarSpeed;
    public float CarSpeed2;
    public float CarSpeed3;
    public float CarSpeed4;
    private float TempSpeed1;

    void Update()
    {
        if (CarsPos.Length > 0)
        {
            foreach (Transform car in CarsPos)
            {
                RaycastHit hit;
                // The ray starts one unit above the car's pivot and reaches 10 units ahead, and
                // any hit counts.
                if (Physics.Raycast(new Vector3(car.position.x, car.position.y + 1f, car.position.z), car.forward, out hit, 10f))
                {
                    TempSpeed1 = 1f;
                }
                else
                {
                    TempSpeed1 = 10f;
                }
                // CarSpeed is shared by the whole group and steps up to deltaTime*50 toward each
                // car's target in turn. Going from 10 to 1 at one car takes about 0.18 s.
                CarSpeed = Mathf.MoveTowards(CarSpeed, TempSpeed1, Time.deltaTime * 50f);

                Vector3 newpos4 = car.localPosition;
                newpos4.z -= Time.deltaTime * CarSpeed;
                // A car past -55 restarts at exactly 55, so -55.2 becomes 55 and the overshoot is
                // dropped.
                if (newpos4.z < -55f)
                {
                    newpos4.z = 55f;
                }
                car.localPosition = newpos4;
            }
        }
        if (CarsPos2.Length > 0)
        {
            foreach (Transform car in CarsPos2)
            {
                Vector3 newpos3 = car.localPosition;
                newpos3.z -= Time.deltaTime * CarSpeed2;
                if (newpos3.z < -55f)
                {
                    newpos3.z = 55f;
                }
                car.localPosition = newpos3;
            }
        }
        if (OpposingCarsPos.Length > 0)
        {
            foreach (Transform car in OpposingCarsPos)
            {
                Vector3 newpos2 = car.localPosition;
                newpos2.z += Time.deltaTime * CarSpeed3;
                // Mirrors the wrap above: past 55 restarts at -55.
                if (newpos2.z > 55f)
                {
                    newpos2.z = -55f;
                }
                car.localPosition = newpos2;
            }
        }
        if (OpposingCarsPos2.Length > 0)
        {
            foreach (Transform car in OpposingCarsPos2)
            {
                Vector3 newpos = car.localPosition;
                newpos.z += Time.deltaTime * CarSpeed4;
                if (newpos.z > 55f)
                {
                    newpos.z = -55f;
                }
                car.localPosition = newpos;
            }

        }
    }
}
