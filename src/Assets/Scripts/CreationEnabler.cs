/*
 * Switches the scene between a track-editing mode and the normal mode: CreationSwitch flips a
 * flag, and Update reapplies the matching state on every frame, showing either the secondary
 * canvas, editor camera, creation object and preview block, or the primary canvas. While editing,
 * car spawning is turned off and the PreCalculate room lists are emptied on each frame.
 */
using ModTool.Interface;
using UnityEngine;
using UnityEngine.UI;

public class CreationEnabler : ModBehaviour
{
    public GameObject EditorCamera;

    public GameObject PrimaryCanvas;

    public GameObject SecondaryCanvas;

    public AllWayPoints AWP;

    public PreCalculate PreC;

    public GameObject CreationObject;

    private bool TCreatorSwitch = false;

    public void CreationSwitch()
    {
        TCreatorSwitch = !TCreatorSwitch;
    }
    void Update()
    {
        if (TCreatorSwitch)
        {
            // CreationObject must carry a TrackCreation component, because both branches read its
            // preview block.
            if (CreationObject.GetComponent<TrackCreation>().PreviewBlock != null)
            {
                CreationObject.GetComponent<TrackCreation>().PreviewBlock.SetActive(true);
            }
            PrimaryCanvas.SetActive(false);
            SecondaryCanvas.SetActive(true);

            AWP.CanSpawnCar = false;
            
            PreC.SpawnedRooms.Clear();
            PreC.SpawnedRoomIds.Clear();

            EditorCamera.SetActive(true);
            CreationObject.SetActive(true);
        }
        else
        {
            if (CreationObject.GetComponent<TrackCreation>().PreviewBlock != null)
            {
                CreationObject.GetComponent<TrackCreation>().PreviewBlock.SetActive(false);
            }
            PrimaryCanvas.SetActive(true);
            SecondaryCanvas.SetActive(false);

            EditorCamera.SetActive(false);
            CreationObject.SetActive(false);
        }
    }
}
