/*
 * Records the chain of spawned track pieces as a space-separated seed, and can rebuild a chain
 * from a typed seed. CreateFromSeedV2 clears the existing rooms and places TrackPieces[0] at the
 * origin. Update then adds one matching piece per seed token at the previous piece's "SnapPoint"
 * until a piece with FinishID appears. Otherwise, while GeneratedSeed is false and FinishBlock is
 * set, Update appends each ObjectID's GOID to Seed, and a reset clears the rooms. Seed is copied
 * to the results field and TheClient.OutgoingSeed every frame.
 */
using ModTool.Interface;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PreCalculate : ModBehaviour
{
    public bool PrecalculateBool = true;

	public bool PreCalculateOnReset = false;

    public int MaxRooms = 50;
	public int CurrMaxRooms;

	public List<RoomBehavior> SpawnedRooms = new List<RoomBehavior>();
	public List<ObjectID> SpawnedRoomIds = new List<ObjectID> ();

	public string[] AllGOIds;

	public float SpawnTimer;

	public GameObject TheRoomParent;

	public List<string> SeedArray = new List<string>();

	public bool FullSeed = false;
	public int CurrSeedArrayIndex = 0;

	public GameObject StartingRoom;
	public string Seed;
	public bool GeneratedSeed;
	public bool GenerateFromSeed;
	public GameObject[] TrackPieces;
	public string SeedInput;
    public string[] GeneratedSeedArray;
    private GameObject SpawnedTP;

	public Text textField;
	public Text SpawnNumSettings;
	public InputField GenSeedResults;
	public InputField SeedLoader;
    public int RngChance;

    public Client TheClient;

    public float FailTimer;

    public int number = 50;
    public void SetMaxRooms()
    {
        // On a failed parse, TryParse sets number to 0 but MaxRooms keeps its value.
        if (int.TryParse(SpawnNumSettings.text, out number))
        {
            MaxRooms = number;
        }
    }
    public void ManualSeed()
    {
		SeedInput = textField.text;

		CreateFromSeedV2();
    }
	public bool SpawnFromSeedV2 = false;
	public void CreateFromSeedV2()
    {
		SeedArray = SeedInput.Split(' ').ToList();
		CurrSeedArrayIndex = 0;
		GenerateFromSeed = true;
		GeneratedSeed = false;
		// Spawning starts from the second token, because the first position is filled by the
		// TrackPieces[0] instance placed at the origin below.
		CurrSeedArrayIndex = 1;
		foreach(ObjectID ID in SpawnedRoomIds)
        {
			Destroy(ID.gameObject);
        }
        foreach(Transform child in GameObject.Find("RoomParent").transform)
        {
			Destroy(child.gameObject);
        }
		FinishBlock = null;
		StartingRoom.GetComponent<RoomBehavior>().enabled = false;
		StartingRoom = Instantiate(TrackPieces[0], Vector3.zero, Quaternion.identity);
		StartingRoom.GetComponent<RoomBehavior>().enabled = false;
		CurrMaxRooms = SeedArray.Count;
		PreviousSpawnedRoom = StartingRoom;
		CurrentSpawnedRoom = StartingRoom;
		SpawnFromSeedV2 = true;
    }

	private void FixedUpdate()
	{
		
	}

	public void Start()
	{

		CurrMaxRooms = MaxRooms + 2;
	}
	public GameObject FinishBlock;
	public GameObject CurrentSpawnedRoom;
	public GameObject PreviousSpawnedRoom;
	private void Update()
    {
		if (SpawnFromSeedV2)
		{
			foreach(GameObject TP in TrackPieces)
			{
				 // Because the index advances inside this loop, one frame can place several pieces
				 // when consecutive tokens match pieces later in TrackPieces. "T0" tokens are
				 // never spawned, and a token that matches no piece leaves the index where it is.
				 if(CurrSeedArrayIndex < SeedArray.Count && TP.GetComponent<ObjectID>().GOID == SeedArray[CurrSeedArrayIndex] && SeedArray[CurrSeedArrayIndex] != "T0")
				{
					PreviousSpawnedRoom = CurrentSpawnedRoom;
					CurrentSpawnedRoom = Instantiate(TP, PreviousSpawnedRoom.transform.Find("SnapPoint").position, PreviousSpawnedRoom.transform.Find("SnapPoint").rotation);
					CurrentSpawnedRoom.GetComponent<RoomBehavior>().enabled = false;
					CurrentSpawnedRoom.transform.SetParent(GameObject.Find("RoomParent").transform);
					CurrSeedArrayIndex++;
				}
				// Any "RT0" token anywhere in the seed turns off car spawning on AllWayPoints.
				foreach(string ID in SeedArray)
                {
					if(ID == "RT0")
                    {
						GetComponent<AllWayPoints>().CanSpawnCar = false;
                    }
                }
				if (CurrentSpawnedRoom.GetComponent<FinishID>())
				{
					SpawnFromSeedV2 = false;
				}
			}
		}


		// FailTimer runs only while a finish exists but the seed is not yet complete.
		if(GeneratedSeed == false && FinishBlock != null)
		{
			FailTimer += Time.deltaTime;
		}
        else
        {
			FailTimer = 0f;
        }
		// Wrapping before the increment keeps the value between 1 and 10, for example 9→10 and
		// 10→0→1.
		RngChance = (int)Mathf.Repeat(RngChance, 10f);
		RngChance++;



		// StartingRoom is looked up again by the "GameController" tag every frame.
		StartingRoom = GameObject.FindWithTag("GameController");
		StartingRoom.name = "StartingLine";
		GenSeedResults.text = Seed;
		TheClient.OutgoingSeed = Seed;


		if(TheRoomParent == null)
        {
			TheRoomParent = GameObject.Find("RoomParent");
        }
        // && binds tighter than ||, so a FailTimer above one second forces a reset even without
        // Shift+R.
        if (Input.GetKey("left shift") && Input.GetKeyDown("r") && GeneratedSeed || FailTimer > 1f)
        {
			CurrMaxRooms = MaxRooms + 2;
			FinishBlock = null;
			foreach (Transform child in TheRoomParent.transform)
			{
				Destroy(child.gameObject);
			}
			StartingRoom.GetComponentInChildren<RoomBehavior>().enabled = true;
			StartingRoom.GetComponentInChildren<RoomBehavior>().CanSpawnRoom = true;
			StartingRoom.GetComponentInChildren<RoomBehavior>().SpawnedRoom = null;
			StartingRoom.GetComponentInChildren<RoomBehavior>().EnteredRoom = false;
			StartingRoom.GetComponentInChildren<RoomBehavior>().NewSpawnedRoom = false;
			GenerateFromSeed = false;
			GeneratedSeed = false;
			FullSeed = false;
			FailTimer = 0f;
			if (PreCalculateOnReset == true)
			{
				PrecalculateBool = true;
			}
			
		}
		if (GeneratedSeed == false)
		{
			SpawnedRooms = TheRoomParent.GetComponentsInChildren<RoomBehavior>().ToList();
			SpawnedRoomIds = FindObjectsOfType<ObjectID>().ToList();
			
		}

		// Both splits run every frame, so SeedInput and Seed must not be null.
		SeedArray = SeedInput.Split(' ').ToList();
        GeneratedSeedArray = Seed.Split(' ');

		{			
			if(GeneratedSeed == false)
            {
				SpawnedRoomIds.Reverse();
            }
			for (int i = 0; i < SpawnedRoomIds.Count; i++)
			{
				if (FinishBlock != null)
				{
					// GeneratedSeedArray comes from the previous frame's Seed. For ids A and B,
					// one frame builds "A B ". The next frame splits that into 3 entries, which is
					// more than 2, so the seed is marked done and the trailing space is cut to
					// give "A B".
					if(GeneratedSeedArray.Length > SpawnedRoomIds.Count && GeneratedSeed == false)
                    {
						GeneratedSeed = true;
						Seed = Seed.Substring(0, Seed.Length - 1);
					}
					if (GeneratedSeed == false)
					{
						Seed = Seed + SpawnedRoomIds[i].GetComponentInChildren<ObjectID>().GOID + " ";
					}
				}
			}
			
		}
		// With no finish, the seed is emptied, so collection starts over once FinishBlock is set.
		if(FinishBlock == null)
        {
			Seed = string.Empty;
        }

		for (int i = 0; i < SpawnedRooms.Count; i++)
		{
			if(SpawnedRooms[i].SpawnedRoom == null)
            {
				SpawnedRooms[i].SpawnedRoom = this.gameObject;
			}
		}

		// Precalculation stops once more than MaxRooms rooms exist.
		if(SpawnedRooms.Count > MaxRooms)
        {
			PrecalculateBool = false;
        }
        
    }
}
