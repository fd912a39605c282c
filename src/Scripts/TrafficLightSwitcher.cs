/*
 * Alternates two groups of traffic lights, one group at a time, by dropping a group 20 units below
 * its starting position. Start must record those positions before Update moves anything.
 */
using ModTool.Interface;
using UnityEngine;

public class TrafficLightSwitcher : ModBehaviour
{
    public Transform[] NormalTrafficLights;
    public Transform[] CrossRoadTrafficLights;

    public Vector3[] UnmodifiedCrtlPos;
    private float LightTimer;
    public Vector3[] UnmodifiedNtlPos;

    private bool Normalbool = true;
    private bool CrossRoadBool = false;
    /// <summary>
    /// Stores each light's position at startup, so Update can always place a light relative to that
    /// position instead of its current one.
    /// </summary>
    private void Start()
    {
        UnmodifiedNtlPos = new Vector3[NormalTrafficLights.Length];
        for (int i = 0; i < NormalTrafficLights.Length; i++)
        {
            UnmodifiedNtlPos[i] = NormalTrafficLights[i].position;
        }

        UnmodifiedCrtlPos = new Vector3[CrossRoadTrafficLights.Length];
        for (int i = 0; i < CrossRoadTrafficLights.Length; i++)
        {
            UnmodifiedCrtlPos[i] = CrossRoadTrafficLights[i].position;
        }
    }
    void Update()
    {
        LightTimer += Time.deltaTime;
        // The timer resets and both flags flip together. Since the flags start opposite, exactly
        // one group is lowered in each 10-second phase, beginning with the normal lights.
        if(LightTimer > 10f)
        {
            LightTimer = 0f;
            Normalbool = !Normalbool;
            CrossRoadBool = !CrossRoadBool;
        }

        for (int i = 0; i< NormalTrafficLights.Length; i++)
        {
            if (Normalbool)
            {
                // A lowered light sits 20 units below its recorded position.
                NormalTrafficLights[i].position = new Vector3(UnmodifiedNtlPos[i].x, UnmodifiedNtlPos[i].y - 20f, UnmodifiedNtlPos[i].z);
            }
            else
            {
                NormalTrafficLights[i].position = new Vector3(UnmodifiedNtlPos[i].x, UnmodifiedNtlPos[i].y, UnmodifiedNtlPos[i].z);
            }
        }
        for (int i = 0; i < CrossRoadTrafficLights.Length; i++)
        {
            if (CrossRoadBool)
            {
                CrossRoadTrafficLights[i].position = new Vector3(UnmodifiedCrtlPos[i].x, UnmodifiedCrtlPos[i].y - 20f, UnmodifiedCrtlPos[i].z);
            }
            else
            {
                CrossRoadTrafficLights[i].position = new Vector3(UnmodifiedCrtlPos[i].x, UnmodifiedCrtlPos[i].y, UnmodifiedCrtlPos[i].z);
            }
        }
    }
}
