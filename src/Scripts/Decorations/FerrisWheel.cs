/*
 * Spins this object's local rotation a bit further each physics step. Rot builds up SpinSpeed
 * degrees per second and is scaled per axis by SpinDir, so 10 with (1,0,0) turns x by 10 degrees
 * each second. flipedwheels adds a fixed 180 degrees of yaw.
 */
using ModTool.Interface;
using UnityEngine;

public class FerrisWheel : ModBehaviour
{
	public Vector3 SpinDir = new Vector3(1f, 0, 0);
    public int SpinSpeed = 10;
    public Transform Wheel;
    private float Rot;
    public bool flipedwheels;
    

	void FixedUpdate()
	{
		Wheel = this.transform;
		Rot += Time.deltaTime * SpinSpeed;
        if (flipedwheels)
        {
            Wheel.localEulerAngles = new Vector3(Rot * SpinDir.x, Rot * SpinDir.y + 180, Rot * SpinDir.z);
        }
        else
        {
            Wheel.localEulerAngles = new Vector3(Rot * SpinDir.x, Rot * SpinDir.y, Rot * SpinDir.z);
        }
    }
}
