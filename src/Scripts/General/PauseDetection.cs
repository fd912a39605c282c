/*
 * Toggles a menu with the M key or joystick button 5 and drives an overhead orthographic camera
 * between two modes. With the menu open, the camera frames the span between the first and last
 * ObjectID found and fills the screen. Otherwise it follows the main camera's position and yaw in
 * a quarter-size corner viewport. Cursor visibility follows both the time scale and the menu
 * state.
 */
using ModTool.Interface;
using UnityEngine;
using UnityEngine.UI;

public class PauseDetection : ModBehaviour
{
    public GameObject[] MenuCanvas;
    public GameObject SpawnerCamera;

    public bool MenuActive = false;

    public ObjectID[] SpawnedRoomIds;
    public float PointsDist;
    public float NewOrthSize;

    private float TempSize;
    private float TempPosX;
    private float TempPosZ;
    private float NewPosX;
    private float NewPosZ;

    private float TempRot;
    private float NewRot;

    private Vector2 ViewportRect;
    private Vector2 TempViewportRect;

    public LayerMask CameraMask;
    public void HideMenu()
    {
        MenuActive = false;
    }


    private void Update()
    {
        if(Time.timeScale < 0.2f)
        {
            Cursor.visible = true;
        }
        if (Input.GetKeyDown("m") || Input.GetKeyDown("joystick button 5"))
        {
            MenuActive = !MenuActive;
        }
        for (int i = 0; i < MenuCanvas.Length; i++)
        {
            // Canvases show only while time scale is above 0.2, so a near-paused game hides them
            // even when MenuActive is true.
            if (MenuActive && Time.timeScale > 0.2f)
            {
                MenuCanvas[i].SetActive(true);
                Cursor.visible = true;
            }
            else
            {
                MenuCanvas[i].SetActive(false);
            }
        }
        if(Time.timeScale > 0.7f && MenuActive == false)
        {
            Cursor.visible = false;
        }

        SpawnedRoomIds = FindObjectsOfType<ObjectID>();
        // The first and last entries set both the menu zoom and the midpoint it centres on.
        PointsDist = Vector3.Distance(SpawnedRoomIds[0].transform.position, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position);

        if (MenuActive)
        {
            TempSize = PointsDist;
            TempPosX = Mathf.Lerp(SpawnedRoomIds[0].transform.position.x, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position.x, 0.5f);
            TempPosZ = Mathf.Lerp(SpawnedRoomIds[0].transform.position.z, SpawnedRoomIds[SpawnedRoomIds.Length - 1].transform.position.z, 0.5f);
            TempViewportRect = new Vector2(1, 1);
            TempRot = 0;
        }
        else
        {
            TempSize = 100;
            TempPosX = Camera.main.transform.position.x;
            TempPosZ = Camera.main.transform.position.z;
            TempViewportRect = new Vector2(0.25f, 0.25f);
            TempRot = Camera.main.transform.eulerAngles.y;
        }
        // Each value closes deltaTime*10 of its remaining gap per frame, about a sixth at 60 fps.
        // Below 10 fps the factor clamps at 1 and values snap.
        NewOrthSize = Mathf.Lerp(NewOrthSize, TempSize, Time.deltaTime * 10);
        NewPosX = Mathf.Lerp(NewPosX, TempPosX, Time.deltaTime * 10);
        NewPosZ = Mathf.Lerp(NewPosZ, TempPosZ, Time.deltaTime * 10);
        ViewportRect = Vector2.Lerp(ViewportRect, TempViewportRect, Time.deltaTime * 10);
        NewRot = Mathf.LerpAngle(NewRot, TempRot, Time.deltaTime * 10);
        SpawnerCamera.transform.eulerAngles = new Vector3(90, NewRot, 0);
        // A 1500-unit span clamps to 1100, and the closed-menu target of 100 sits at the lower
        // bound.
        SpawnerCamera.GetComponent<Camera>().orthographicSize = Mathf.Clamp(NewOrthSize, 100, 1100);
        SpawnerCamera.GetComponent<Camera>().rect = new Rect(0f, 0f, ViewportRect.x, ViewportRect.y);
        SpawnerCamera.transform.position = new Vector3(NewPosX, 20, NewPosZ);


        Camera.main.cullingMask = CameraMask;
    }
}
