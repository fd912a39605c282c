using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : SceneTest
{
    /// <summary>
    /// Steps one frame at a time with 20 ms pauses so the server's threads can answer, gives up
    /// after 300 tries, and returns the final check.
    /// </summary>
    static bool FramesUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Frames(1);
            Thread.Sleep(20);
        }
        return done();
    }

    [Fact]
    public void SharedSeedsComeBackOnTheButtonsAndAButtonBuildsItsTrack()
    {
        SeedServer server = new SeedServer(7778);
        server.Start();
        try
        {
            Do("type RoomsField 5", "button SetMaxRooms");
            Assert.True(FramesUntil(() => Get<InputField>("Rtimer").text.StartsWith("Refreshing seed list in:")));
            List<string> seeds = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                // From the second round on, shift+r starts a new track; the first round uses the
                // track already being built.
                Do(i > 0 ? "press left shift+r" : "frames 1");
                seeds.Add(AwaitSeed());
                Do("frames 1", "button SendSeed");
            }
            Do("button RefreshSeedList");
            Assert.True(FramesUntil(() => Get<Text>("Seed10").text != ""));
            // The server keeps the ten latest seeds, oldest first, so the buttons read them in the
            // order they were sent.
            Assert.Equal(seeds, Enumerable.Range(1, 10).Select(i => Get<Text>("Seed" + i).text));

            Do("button Button3");
            // Button3 holds the third seed sent, index 2.
            Assert.Equal(seeds[2], AwaitSeed());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WithNoServerTheClientSaysItIsOffline()
    {
        Assert.True(FramesUntil(() => Get<InputField>("Rtimer").text == "Server is offline"));
    }
}
