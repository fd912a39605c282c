/*
 * Connects to a seed server over Unity's legacy networking and keeps a list of shared track seeds.
 * Start builds the client, registers the handlers and connects to ip on port 7778. Once connected,
 * a greeting is sent and the countdown text starts showing. Every server message overwrites
 * PublicTimer, a '/R' marker empties RecievedSeeds and a 'Seed:' entry appends one seed. Update
 * copies the seeds onto the buttons, and each ButtonN hands its button text to PreCalculate to
 * rebuild the track.
 */
using ModTool.Interface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class Client : ModBehaviour
{

  NetworkClient client;
    public string OutgoingSeed;
    public Text[] Seedbuttons;
    public List<string> RecievedSeeds = new List<string>();
    public InputField Rtimer;
    public PreCalculate m_PreCal;
    
    public int PublicTimer = 10;
    int port = 7778;
    public string ip = "203.0.113.10";
    short messageID = 1000;
    bool ConnectToServer = false;

    void Start()
    {
        CreateClient();
        Rtimer.text = "Connecting to server...";
    }
    /// <summary>
    /// Button1 to Button10 differ only in the index they use: ButtonN reads Seedbuttons[N - 1], so
    /// Seedbuttons needs at least ten entries for all ten to work.
    /// </summary>
    public void Button1()
    {
        m_PreCal.SeedInput = Seedbuttons[0].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button2()
    {
        m_PreCal.SeedInput = Seedbuttons[1].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button3()
    {
        m_PreCal.SeedInput = Seedbuttons[2].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button4()
    {
        m_PreCal.SeedInput = Seedbuttons[3].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button5()
    {
        m_PreCal.SeedInput = Seedbuttons[4].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button6()
    {
        m_PreCal.SeedInput = Seedbuttons[5].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button7()
    {
        m_PreCal.SeedInput = Seedbuttons[6].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button8()
    {
        m_PreCal.SeedInput = Seedbuttons[7].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button9()
    {
        m_PreCal.SeedInput = Seedbuttons[8].text;
        m_PreCal.CreateFromSeedV2();
    }
    public void Button10()
    {
        m_PreCal.SeedInput = Seedbuttons[9].text;
        m_PreCal.CreateFromSeedV2();
    }

    void CreateClient()
    {
        ConnectionConfig config = new ConnectionConfig();
        // Channel 0 is reliable and fragmented, and channel 1 is unreliable and fragmented. The
        // second Configure argument allows a single connection.
        config.AddChannel(QosType.ReliableFragmented);
        config.AddChannel(QosType.UnreliableFragmented);

        client = new NetworkClient();
        client.Configure(config, 1);
        // Handlers are registered before Connect so the connect event cannot arrive before
        // OnConnected is hooked up.
        RegisterHandlers();

        client.Connect(ip, port);
    }

    void RegisterHandlers()
    {
        client.RegisterHandler(messageID, OnMessageReceived);
        client.RegisterHandler(MsgType.Connect, OnConnected);
        client.RegisterHandler(MsgType.Disconnect, OnDisconnected);
    }
    private void Update()
    {
        // The check is exact equality. With ten buttons, ten seeds after a '/R' fill every button,
        // while a list of nine or eleven leaves the old texts in place until the next '/R' empties
        // it.
        if (RecievedSeeds.Count == Seedbuttons.Length)
        {
            for (int i = 0; i < Seedbuttons.Length; i++)
            {
                Seedbuttons[i].text = RecievedSeeds[i];
            }
        }
        if (ConnectToServer)
        {
            if (PublicTimer == 0)
            {
                Rtimer.text = "RETRIEVING SEED LIST";
            }
            else 
            {
                Rtimer.text = "Refreshing seed list in:" + PublicTimer;
            }
        }
    }
    void OnConnected(NetworkMessage message)
    {
        MyNetworkMessage messageS = new MyNetworkMessage();
        messageS.message = "Hello server!";
        ConnectToServer = true;
        client.Send(messageID, messageS);
    }

    public void RefreshSeedList() 
    {
        MyNetworkMessage messageS = new MyNetworkMessage();
        // The refresh request travels in SCSeed, not in message, which is left unset.
        messageS.SCSeed = "/R";
        client.Send(messageID, messageS);
    }

    public void SendSeed()
    {
        MyNetworkMessage messageS = new MyNetworkMessage();
        messageS.SCSeed = OutgoingSeed;
        client.Send(messageID, messageS);
    }

    void OnDisconnected(NetworkMessage message)
    {
        Debug.Log("Server is offline");
        ConnectToServer = false;
        Rtimer.text = "Server is offline";
    }

    void OnMessageReceived(NetworkMessage netMessage)
    {
        MyNetworkMessage receivedMessage = netMessage.ReadMessage<MyNetworkMessage>();
        // Each message overwrites the countdown, so Update shows whatever value the latest message
        // carried.
        PublicTimer = receivedMessage.TimerValue;
        if (receivedMessage.message.Contains("/R"))
        {
            RecievedSeeds.Clear();
        }
        // The two checks are independent, so one message can clear the list and then add to it.
        // Split(':')[1] keeps the text between the first and second colon, so 'Seed:12 4 7' gives
        // '12 4 7'.
        if (receivedMessage.message.Contains("Seed:")) 
        {
            RecievedSeeds.Add(receivedMessage.message.Split(':')[1]);
        }
    }
}
public class MyNetworkMessage : MessageBase
{
    public string message;
    public string SCSeed;
    public int TimerValue;
    public string RecentSeeds;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(message);
        writer.Write(SCSeed);
        writer.WritePackedUInt32((uint)TimerValue);
        writer.Write(RecentSeeds);
    }

    // Lets messages handle their own de-serialization.
    public override void Deserialize(NetworkReader reader)
    {
        // Fields are read in the same order Serialize writes them; changing one side without the
        // other shifts every later field.
        message = reader.ReadString();
        SCSeed = reader.ReadString();
        TimerValue = (int)reader.ReadPackedUInt32();
        RecentSeeds = reader.ReadString();
    }
}
