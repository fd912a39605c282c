// Stand-in for the game's seed server, which can't be had: written from what the mod's Client sends and reads.
// It listens on 127.0.0.1 (port 7778, or the first argument), on the networking stand-in's framing, message id 1000.
// It keeps the ten latest seeds that clients share in SCSeed, answers "/R" with the list ("/R", then "Seed:<seed>" for
// each, oldest first), and every second sends every client the countdown from 10 to 0, with the list at 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking;

public class SeedServer
{
    const short MessageID = 1000;
    readonly TcpListener listener;
    readonly List<Stream> clients = new List<Stream>();
    readonly List<string> seeds = new List<string>();
    volatile bool running = true;
    int timer = 10;

    public SeedServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 7778;
        new SeedServer(port).Start();
        Console.WriteLine("Seed server listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
        new Thread(Countdown) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        running = false;
        listener.Stop();
        lock (clients)
        {
            clients.ForEach(c => c.Close());
        }
    }

    void Accept()
    {
        while (running)
        {
            Stream stream;
            try
            {
                stream = listener.AcceptTcpClient().GetStream();
            }
            catch (SocketException)
            {
                return;
            }
            lock (clients)
            {
                clients.Add(stream);
            }
            new Thread(() => Serve(stream)) { IsBackground = true }.Start();
        }
    }

    void Serve(Stream stream)
    {
        try
        {
            while (running)
            {
                string seed = Framing.Read(stream).ReadMessage<MyNetworkMessage>().SCSeed;
                if (seed == "/R")
                {
                    SendList(stream);
                }
                else if (seed != "")
                {
                    lock (seeds)
                    {
                        seeds.Add(seed);
                        if (seeds.Count > 10)
                        {
                            seeds.RemoveAt(0);
                        }
                    }
                    Console.WriteLine("Seed: " + seed);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
        lock (clients)
        {
            clients.Remove(stream);
        }
    }

    void Send(Stream stream, string message)
    {
        try
        {
            Framing.Write(stream, MessageID, new MyNetworkMessage { message = message, TimerValue = timer });
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
    }

    void SendList(Stream stream)
    {
        List<string> list;
        lock (seeds)
        {
            list = new List<string>(seeds);
        }
        Send(stream, "/R");
        list.ForEach(seed => Send(stream, "Seed:" + seed));
    }

    void Countdown()
    {
        for (timer = 10; running; timer = timer == 0 ? 10 : timer - 1)
        {
            List<Stream> all;
            lock (clients)
            {
                all = new List<Stream>(clients);
            }
            foreach (Stream stream in all)
            {
                Send(stream, "");
                if (timer == 0)
                {
                    SendList(stream);
                }
            }
            Thread.Sleep(1000);
        }
    }
}
