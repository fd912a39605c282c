/*
 * Runs a hand-built track editor. A chain of placed blocks starts with StartBlock under
 * RoomParent, and a preview block sits at the last block's SnapPoint. The scroll wheel swaps the
 * preview for another entry of EveryBlock, Ctrl plus left click places a copy of it, and Ctrl plus
 * right click removes the last placed block. Seed keeps one cumulative string of object IDs per
 * placed block, and the newest string is shown in SeedOutput. LateUpdate computes a camera pose
 * moving toward the preview, and Update applies it on the next frame.
 */
using ModTool.Interface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TrackCreation : ModBehaviour
{
    public Transform EditorCamera;

    public GameObject[] EveryBlock;

    public GameObject StartBlock;

    public GameObject PreviewBlock;

    public InputField SeedOutput;

    public int BlockIndex;

    /// <summary>
    /// Index 0 is always the start block, and the list grows and shrinks in step with Seed.
    /// </summary>
    public List<GameObject> SpawnedBlocks = new List<GameObject>();

    /// <summary>
    /// Entry i holds the IDs of blocks 0 to i, each followed by a space, for example '0 ' and then
    /// '0 3 '.
    /// </summary>
    public List<string> Seed = new List<string>();
    private Vector3 CamPos;
    private Vector3 CamRot;

    /// <summary>
    /// Start runs the same steps; calling this rebuilds the editor from the start block alone.
    /// Destroyed RoomParent children go at the end of the frame, and the new start block is
    /// parented after the loop, so it is not among them.
    /// </summary>
    public void ResetEditor()
    {
        if (GameObject.Find("StartingLine") != null)
        {
            Destroy(GameObject.Find("StartingLine"));
        }
        if (PreviewBlock != null)
        {
            PreviewBlock.transform.position = Vector3.zero;
            PreviewBlock.transform.eulerAngles = Vector3.zero;
        }
        CamPos = Vector3.zero;
        CamRot = Vector3.zero;
        Seed.Clear();
        // This placeholder entry is replaced below by the start block's ID plus a space.
        Seed.Add(" ");
        SpawnedBlocks.Clear();
        foreach (Transform child in GameObject.Find("RoomParent").transform)
        {
            Destroy(child.gameObject);
        }
        SpawnedBlocks.Add(Instantiate(StartBlock, Vector3.zero, Quaternion.identity));
        // Its RoomBehavior is disabled so the start block does not spawn rooms on its own.
        SpawnedBlocks[0].GetComponent<RoomBehavior>().enabled = false;
        SpawnedBlocks[0].GetComponent<CityStartingWaypoints>().enabled = false;
        SpawnedBlocks[0].transform.SetParent(GameObject.Find("RoomParent").transform);
        Seed[Seed.Count - 1] = SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<ObjectID>().GOID + " ";
        Destroy(PreviewBlock);
        PreviewBlock = null;
        PreviewBlock = Instantiate(EveryBlock[0], SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position,
            SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation);
        PreviewBlock.GetComponent<RoomBehavior>().enabled = false;
    }
    void Start()
    {
        if (GameObject.Find("StartingLine") != null)
        {
            Destroy(GameObject.Find("StartingLine"));
        }
        if (PreviewBlock != null)
        {
            PreviewBlock.transform.position = Vector3.zero;
            PreviewBlock.transform.eulerAngles = Vector3.zero;
        }
        CamPos = Vector3.zero;
        CamRot = Vector3.zero;
        Seed.Clear();
        Seed.Add(" ");
        SpawnedBlocks.Clear();
        foreach (Transform child in GameObject.Find("RoomParent").transform)
        {
            Destroy(child.gameObject);
        }
        SpawnedBlocks.Add(Instantiate(StartBlock, Vector3.zero, Quaternion.identity));
        SpawnedBlocks[0].GetComponent<RoomBehavior>().enabled = false;
        SpawnedBlocks[0].GetComponent<CityStartingWaypoints>().enabled = false;
        SpawnedBlocks[0].transform.SetParent(GameObject.Find("RoomParent").transform);
        Seed[Seed.Count - 1] = SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<ObjectID>().GOID + " ";
        Destroy(PreviewBlock);
        PreviewBlock = null;
        PreviewBlock = Instantiate(EveryBlock[0], SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position,
            SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation);
        PreviewBlock.GetComponent<RoomBehavior>().enabled = false;
    }
    private void LateUpdate()
    {
        // MoveTowards caps each step at speed times deltaTime. At 0.02 s per frame the camera
        // moves at most 3 units on x and z and 1 on y. MoveTowardsAngle takes the short way round,
        // so going from 350° to 10° passes through 0.
        CamPos.x = Mathf.MoveTowards(EditorCamera.position.x, PreviewBlock.transform.position.x, Time.deltaTime * 150f);
        CamPos.y = Mathf.MoveTowards(EditorCamera.position.y, PreviewBlock.transform.position.y, Time.deltaTime * 50f);
        CamPos.z = Mathf.MoveTowards(EditorCamera.position.z, PreviewBlock.transform.position.z, Time.deltaTime * 150f);
        CamRot.x = Mathf.MoveTowardsAngle(EditorCamera.eulerAngles.x, PreviewBlock.transform.eulerAngles.x, Time.deltaTime * 150f);
        CamRot.y = Mathf.MoveTowardsAngle(EditorCamera.eulerAngles.y, PreviewBlock.transform.eulerAngles.y, Time.deltaTime * 150f);
        CamRot.z = Mathf.MoveTowardsAngle(EditorCamera.eulerAngles.z, PreviewBlock.transform.eulerAngles.z, Time.deltaTime * 150f);
    }
    private void Update()
    {
        if (PreviewBlock != null)
        {
            // The pose from the previous LateUpdate is applied here, so the camera trails the
            // preview by one frame.
            EditorCamera.position = CamPos;
            EditorCamera.eulerAngles = CamRot;
        }
        // A FinishID on the last placed block locks browsing and placement; only the undo below
        // still works.
        if (Input.GetAxis("Mouse ScrollWheel") > 0 && SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<FinishID>() == false)
        {
            Destroy(PreviewBlock);
            PreviewBlock = null;
            // With five blocks, scrolling up from index 4 gives 5, which is clamped back to 4, so
            // the list does not wrap.
            BlockIndex++;
            if (BlockIndex < 0)
            {
                BlockIndex = EveryBlock.Length;
            }
            if (BlockIndex > EveryBlock.Length - 1)
            {
                BlockIndex = EveryBlock.Length - 1;
            }
            PreviewBlock = Instantiate(EveryBlock[BlockIndex], SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position,
                SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation);
            if (PreviewBlock.GetComponent<RoomBehavior>() != null)
            {
                PreviewBlock.GetComponent<RoomBehavior>().enabled = false;
            }
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<FinishID>() == false)
        {
            Destroy(PreviewBlock);
            PreviewBlock = null;
            // Scrolling down from 0 gives -1, then Length, then 0, so the index stays at the first
            // block.
            BlockIndex--;
            if (BlockIndex < 0)
            {
                BlockIndex = EveryBlock.Length;
            }
            if (BlockIndex > EveryBlock.Length - 1)
            {
                BlockIndex = 0;
            }
            PreviewBlock = Instantiate(EveryBlock[BlockIndex], SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position,
                SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation);
            PreviewBlock.GetComponent<RoomBehavior>().enabled = false;
        }
        if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftControl) && SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<FinishID>() == false)
        {
            // The clone copies the preview, including its disabled RoomBehavior, and is placed at
            // the last block's SnapPoint.
            SpawnedBlocks.Add(Instantiate(PreviewBlock, SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position,
                SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation));
            SpawnedBlocks[SpawnedBlocks.Count - 1].transform.SetParent(GameObject.Find("RoomParent").transform);
            Seed.Add(" ");
            // The new entry extends the previous one, so '0 ' plus ID 3 gives '0 3 '. A finish
            // block ends the entry with ' RT0' instead of a space.
            Seed[Seed.Count - 1] = Seed[Seed.Count - 2] + SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<ObjectID>().GOID + " ";
            if (SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<FinishID>())
            {
                Seed[Seed.Count - 1] = Seed[Seed.Count - 2] + SpawnedBlocks[SpawnedBlocks.Count - 1].GetComponent<ObjectID>().GOID + " RT0";
            }
            PreviewBlock.transform.position = SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position;
            PreviewBlock.transform.rotation = SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation;
        }
        // Requiring more than one block keeps the start block in place. Undo also works after a
        // finish block and reopens placement.
        if (Input.GetMouseButtonDown(1) && Input.GetKey(KeyCode.LeftControl) && SpawnedBlocks.Count != 1)
        {
            Seed.RemoveAt(Seed.Count - 1);
            Destroy(SpawnedBlocks[SpawnedBlocks.Count - 1]);
            SpawnedBlocks.RemoveAt(SpawnedBlocks.Count - 1);
            PreviewBlock.transform.position = SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.position;
            PreviewBlock.transform.rotation = SpawnedBlocks[SpawnedBlocks.Count - 1].transform.Find("SnapPoint").transform.rotation;
        }
        SeedOutput.text = Seed[Seed.Count - 1];
        // TeleportationArea components in the preview's children are switched off on every frame.
        if (PreviewBlock.GetComponentInChildren<TeleportationArea>() != null)
        {
            PreviewBlock.GetComponentInChildren<TeleportationArea>().enabled = false;
        }
    }
}
