/*
 * Grows a track one room at a time. Each enabled room runs Update on every frame, picks the next
 * prefab, instantiates it at its own SnapPoint and links the new room back through PreviousRoom.
 * Rooms share one PreCalculate instance, which supplies the seed list and its cursor, MaxRooms and
 * RngChance. In seed mode a room scans AllPieces one index per frame until a prefab's GOID matches
 * the next seed entry. Otherwise RngChance and a coin flip choose a straight or a turn, a fixed
 * straight is forced near MaxRooms, and a finish room is placed at it.
 */
using ModTool.Interface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RoomBehavior : ModBehaviour
{

    public enum LevelTypeList
    {
        City,
        Town,
        Drainage,
        Beach,
    }

    public enum StreetWidthType
    {
        ToNarrow, Narrow, ToMedium, Medium, Wide, WideToNarrow, Highway,
    }

    public enum TypeList
    {
        StraightPiece, TurnLeftPiece, TurnRightPiece, SloppedPiece,
    }

    /// <summary>
    /// This is the child named 'SnapPoint', looked up in Start; its position and rotation place the
    /// next room.
    /// </summary>
    public GameObject SnapPoint;

    /// <summary>
    /// Update may overwrite this with the previous room's turn direction. StaticPieceType is never
    /// changed here, and it decides between the hill and flat prefabs.
    /// </summary>
    public TypeList PieceType;

    public TypeList StaticPieceType;

    public LevelTypeList EnvType;

    public StreetWidthType Streetwidth;
    private bool TryToSpawnAgain;

    [Header("All rooms the the designated type should contain. Copy every single room prefab with the script 'ParentableRooms' " +
           "and paste it into the list.")]
    public Object[] AllStraightRooms;

    public Object[] AllLeftTurns;

    public Object[] AllRightTurns;

    public Object[] AllCrossSections;

    public Object[] AllFinishRooms;

    public Object[] AllStartingRooms;

    public Object[] AllHillRoads;

    public Object[] AllHillLeftTurns;

    public Object[] AllHillRightTurns;

    public bool CanSpawnRoom = true;

    public bool EnteredRoom = false;

    /// <summary>
    /// This is set once this room has spawned its successor. The random and limit branches check it
    /// so they do not spawn a second room.
    /// </summary>
    public bool NewSpawnedRoom = false;

    public bool FindNewParent = true;

    public GameObject SpawnedRoom;

    public GameObject PreviousRoom;

    public GameObject NewParent;

    public PreCalculate RoomOption;

    private int RandomRoomNumber;

    /// <summary>
    /// The array is rebuilt every frame from the prefab arrays; AllCrossSections and
    /// AllStartingRooms are not included.
    /// </summary>
    public GameObject[] AllPieces;
    private int IndexRotation;
    /// <summary>
    /// Position of this room in the chain, which is the predecessor's count plus one.
    /// </summary>
    private int SpawnCount = 0;
    void Start()
    {
        SnapPoint = transform.Find("SnapPoint").gameObject;
        // PreviousRoom must already be assigned when Start runs, as several spawn branches do
        // right after Instantiate.
        SpawnCount = PreviousRoom.GetComponent<RoomBehavior>().SpawnCount;
        SpawnCount++;
    }

    // Update is called once per frame
    void Update()
    {
        if (RoomOption == null)
        {
            RoomOption = (PreCalculate)(FindObjectOfType(typeof(PreCalculate)));
        }
        // The loop ends by allocating an array whose length is the sum of the seven prefab arrays.
        // For example, 3 straights, 2 left turns, 2 right turns, 1 finish and no hill pieces give
        // 8 slots.
        for (int i = 0;
          i <= (AllStraightRooms.Length + AllLeftTurns.Length +
               AllRightTurns.Length + AllFinishRooms.Length)+ AllHillRoads.Length +
               AllHillLeftTurns.Length + AllHillRightTurns.Length;
          i++)
        {
            AllPieces = new GameObject[i];
        }

        // The layout is straight, left, right, hill straight, hill left, hill right, then finish,
        // each group starting where the previous ones end. Every element must be a GameObject for
        // CopyTo into a GameObject[] to succeed.
        AllStraightRooms.CopyTo(AllPieces, 0);
        AllLeftTurns.CopyTo(AllPieces, AllStraightRooms.Length);
        AllRightTurns.CopyTo(AllPieces, AllStraightRooms.Length + AllLeftTurns.Length);
        AllHillRoads.CopyTo(AllPieces, AllStraightRooms.Length + AllLeftTurns.Length + AllRightTurns.Length);
        AllHillLeftTurns.CopyTo(AllPieces, AllStraightRooms.Length + AllLeftTurns.Length + AllRightTurns.Length + AllHillRoads.Length);
        AllHillRightTurns.CopyTo(AllPieces, AllStraightRooms.Length + AllLeftTurns.Length + AllRightTurns.Length + AllHillRoads.Length + AllHillLeftTurns.Length);
        AllFinishRooms.CopyTo(AllPieces, AllStraightRooms.Length + AllLeftTurns.Length +
                                                AllRightTurns.Length + AllHillRoads.Length + AllHillLeftTurns.Length + AllHillRightTurns.Length);
        // Only one candidate is checked per frame. With 8 pieces the index runs 6, 7, 0, 1 and so
        // on, so finding a seed match can take up to eight frames.
        IndexRotation++;
        IndexRotation = (int)Mathf.Repeat(IndexRotation, AllPieces.Length);
        if (RoomOption.GenerateFromSeed)
        {
            // Clearing CanSpawnRoom stops the random and limit branches below from running in seed
            // mode.
            CanSpawnRoom = false;
            if (RoomOption.CurrSeedArrayIndex < RoomOption.SeedArray.Count &&
                AllPieces[IndexRotation].GetComponent<ObjectID>().GOID == RoomOption.SeedArray[RoomOption.CurrSeedArrayIndex] &&
                RoomOption.SpawnedRoomIds.Count != RoomOption.SeedArray.Count) //If the number that the index is currently at, is the same as the GOID of the object and doesn't reach the limit
            {
                // The shared cursor advances before Instantiate, so the new room looks for the
                // next seed entry. This room then disables itself so it spawns only once.
                RoomOption.CurrSeedArrayIndex++;
                SpawnedRoom = Instantiate(AllPieces[IndexRotation],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);
                GetComponent<RoomBehavior>().enabled = false;
            }
        }
        if (CanSpawnRoom)
        {
            // Turn direction carries forward along the chain. After a left turn, every following
            // non-right room marks itself TurnLeftPiece, which blocks the left-turn branch, so the
            // next turn in the chain must go the other way. The same holds for right turns.
            if (PreviousRoom != null)
            {
                if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnRightPiece &&
                    GetComponent<RoomBehavior>().PieceType != TypeList.TurnLeftPiece)
                {
                    PieceType = TypeList.TurnRightPiece;
                }
                else if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnLeftPiece &&
                         GetComponent<RoomBehavior>().PieceType != TypeList.TurnRightPiece)
                {
                    PieceType = TypeList.TurnLeftPiece;
                }
            }
        }

        // RoomParent must exist. The room is reparented under it every frame, and once it has
        // spawned its successor it disables itself, though the rest of this Update still runs.
        NewParent = GameObject.Find("RoomParent");
        if (FindNewParent)
        {
            transform.parent = NewParent.transform;
            if (transform.parent.name == "RoomParent" &&
                NewSpawnedRoom)
            {
                gameObject.GetComponent<RoomBehavior>().enabled = false;
            }
        }
        // These fallbacks to this room keep the GetComponent calls on PreviousRoom and SpawnedRoom
        // below from meeting null.
        if (PreviousRoom == null)
        {
            PreviousRoom = gameObject;
        }
        if (SpawnedRoom == null)
        {
            SpawnedRoom = gameObject;
        }
        // Example with MaxRooms 20: from SpawnCount 19 on, a flat room spawns AllStraightRooms[7]
        // instead of a random piece, so that array needs at least eight entries.
        if (SpawnCount > RoomOption.MaxRooms - 2 && CanSpawnRoom && StaticPieceType != TypeList.SloppedPiece) //If the room(s) number has almost reached the maximum amount of rooms it is set to take
        {
            CanSpawnRoom = false;
            if (!NewSpawnedRoom) 
            {
                SpawnedRoom = (GameObject)Instantiate(AllStraightRooms[7],
                SnapPoint.transform.position,
                SnapPoint.transform.rotation);
                NewSpawnedRoom = true;
            }
            SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject; //Let the newly spawned room know what the current room is
            
        }
        // Any count past MaxRooms - 1 also passes the check above, which clears CanSpawnRoom for
        // non-sloped pieces. So this finish branch runs only for rooms whose StaticPieceType is
        // SloppedPiece.
        if (SpawnCount > RoomOption.MaxRooms - 1 && CanSpawnRoom) //If the room(s) number has reached the maximum amount of rooms it is set to take
        {
            CanSpawnRoom = false;
            if (!NewSpawnedRoom) 
            {
            SpawnedRoom = (GameObject)Instantiate(AllFinishRooms[Random.Range(0, AllFinishRooms.Length)],
            SnapPoint.transform.position,
            SnapPoint.transform.rotation); //Spawn a room with a finishingline - once
            NewSpawnedRoom = true;
            }
        }
        if (StaticPieceType == TypeList.SloppedPiece)
        {
            // Random.Range with integers excludes the upper bound, so RandomRoomNumber is 0 or 1
            // and picks left or right.
            RandomRoomNumber = Random.Range(0, 2);
            if (CanSpawnRoom)
            {
                // RngChance from 0 to 6 gives a straight hill road. A value of 6 also falls in the
                // turn range, but the straight sets NewSpawnedRoom first, so the turns are
                // skipped.
                if (RoomOption.RngChance >= 0 && RoomOption.RngChance <= 6 && NewSpawnedRoom == false) //Spawn a straight road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllHillRoads[Random.Range(0, AllHillRoads.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                    gameObject.GetComponent<RoomBehavior>().enabled = false;
                }

                if (RoomOption.RngChance >= 6 && RoomOption.RngChance <= 10 && RandomRoomNumber == 0 && NewSpawnedRoom == false
                    && PieceType != TypeList.TurnLeftPiece && AllLeftTurns.Length > 0) //Spawn a left turned road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllHillLeftTurns[Random.Range(0, AllHillLeftTurns.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                    gameObject.GetComponent<RoomBehavior>().enabled = false;
                }
                else if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnLeftPiece)
                {
                    TryToSpawnAgain = true;
                }

                if (RoomOption.RngChance >= 6 && RoomOption.RngChance <= 10 && RandomRoomNumber == 1 && NewSpawnedRoom == false 
                    && PieceType != TypeList.TurnRightPiece && AllRightTurns.Length > 0) //Spawn a right turned road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllHillRightTurns[Random.Range(0, AllHillRightTurns.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                }
                else if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnRightPiece)
                {
                    TryToSpawnAgain = true;
                }
            }
        }
        if (StaticPieceType != TypeList.SloppedPiece)
        {
            RandomRoomNumber = Random.Range(0, 2);
            if (CanSpawnRoom)
            {
                // Flat rooms use 0 to 5 for straights and 5 to 10 for turns. Trace: RngChance 7,
                // coin 0 and PieceType TurnLeftPiece block the left branch, and the right branch
                // needs coin 1, so nothing spawns. The room then retries on the next frame with a
                // new coin flip.
                if (RoomOption.RngChance >= 0 && RoomOption.RngChance <= 5 && NewSpawnedRoom == false) //Spawn a straight road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllStraightRooms[Random.Range(0, AllStraightRooms.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                }

                if (RoomOption.RngChance >= 5 && RoomOption.RngChance <= 10 && RandomRoomNumber == 0 && NewSpawnedRoom == false
                    && PieceType != TypeList.TurnLeftPiece && AllLeftTurns.Length > 0) //Spawn a left turned road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllLeftTurns[Random.Range(0, AllLeftTurns.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                    gameObject.GetComponent<RoomBehavior>().enabled = false;
                }
                else if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnLeftPiece)
                {
                    TryToSpawnAgain = true;
                }

                if (RoomOption.RngChance >= 5 && RoomOption.RngChance <= 10 && RandomRoomNumber == 1 && NewSpawnedRoom == false 
                    && PieceType != TypeList.TurnRightPiece) //Spawn a right turned road
                {
                    SpawnedRoom = (GameObject)Instantiate(AllRightTurns[Random.Range(0, AllRightTurns.Length)],
                    SnapPoint.transform.position,
                    SnapPoint.transform.rotation);

                    NewSpawnedRoom = true;
                    TryToSpawnAgain = false;
                    SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
                }
                else if (PreviousRoom.GetComponent<RoomBehavior>().PieceType == TypeList.TurnRightPiece)
                {
                    TryToSpawnAgain = true;
                }
            }
            // EnteredRoom is set once no retry is flagged; TryToSpawnAgain keeps its value from
            // frame to frame.
            if (TryToSpawnAgain == false)
            {
                EnteredRoom = true;
            }
        }
        if (SpawnedRoom == null)
        {
            SpawnedRoom.GetComponent<RoomBehavior>().PreviousRoom = gameObject;
        }
    }
}
