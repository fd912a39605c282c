/*
 * Checks track generation: the seed lists the laid pieces after T0 in order, and each piece sits
 * on the previous piece's SnapPoint. It also checks that typed seeds rebuild the same pieces and
 * that start points are handed to AllWayPoints.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrackTests : SceneTest
{
    /// <summary>
    /// Walks RoomParent's children in order, starting from the GameController-tagged start piece.
    /// Each child must sit at, and face the same way as, the SnapPoint of the piece before it,
    /// within 0.01.
    /// </summary>
    static void AssertChained()
    {
        Transform previous = GameObject.FindWithTag("GameController").transform;
        foreach (Transform piece in Named("RoomParent").transform)
        {
            Transform snap = previous.Find("SnapPoint");
            Assert.True(Vector3.Distance(snap.position, piece.position) < 0.01f, piece.name + " is off its SnapPoint");
            Assert.True(Vector3.Distance(snap.forward, piece.forward) < 0.01f, piece.name + " is turned off its SnapPoint");
            previous = piece;
        }
    }

    [Fact]
    public void RandomTrackEndsInAFinishAndItsSeedListsThePiecesInOrder()
    {
        string seed = AwaitSeed();
        // T0 is the start piece outside RoomParent, so the seed is T0 followed by the laid ids,
        // and a random track ends with the T7 finish.
        Assert.Equal("T0 " + string.Join(" ", LaidPieces()), seed);
        Assert.EndsWith("T7", seed);
        AssertChained();
        // Twenty more frames must add no pieces, and the result field must show the seed.
        Frames(20);
        Assert.Equal(seed, "T0 " + string.Join(" ", LaidPieces()));
        Assert.Equal(seed, Get<InputField>("SeedResults").text);

        Do("press left shift+r");
        // Shift+r clears the seed at once, and a new chained track is then generated.
        Assert.Equal("", Get<PreCalculate>("Precalculate").Seed);
        seed = AwaitSeed();
        Assert.Equal("T0 " + string.Join(" ", LaidPieces()), seed);
        AssertChained();
    }

    [Fact]
    public void RandomTrackIsLaidWithNoRoomParentOrStartingRoomsAssigned()
    {
        // With no RoomParent or starting rooms assigned, the pieces still end up chained under the
        // scene object named RoomParent.
        Get<PreCalculate>("Precalculate").TheRoomParent = null;
        Get<RoomBehavior>("StartingLine").AllStartingRooms = new Object[0];
        string seed = AwaitSeed();
        Assert.Equal("T0 " + string.Join(" ", LaidPieces()), seed);
        AssertChained();
    }

    [Fact]
    public void SetMaxRoomsTakesANumberAndLeavesOtherText()
    {
        PreCalculate pre = Get<PreCalculate>("Precalculate");
        // The typed number sets MaxRooms to 12, while "twelve" leaves it unchanged; the new count
        // takes effect on the next regenerated track.
        Do("type RoomsField 12", "button SetMaxRooms", "type RoomsField twelve", "button SetMaxRooms");
        Assert.Equal(12, pre.MaxRooms);
        AwaitSeed();
        Do("press left shift+r");
        AwaitSeed();
        Assert.Equal(12, LaidPieces().Count);
    }

    [Fact]
    public void TypedSeedIsRebuiltPieceForPieceAndRT0StopsCars()
    {
        string seed = AwaitSeed();
        // Typing the random seed back in rebuilds the same pieces and leaves car spawning on.
        Do("type SeedField " + seed, "button ManualSeed");
        Assert.Equal(seed, AwaitSeed());
        Assert.Equal(seed, "T0 " + string.Join(" ", LaidPieces()));
        AssertChained();
        Assert.True(Get<AllWayPoints>("Precalculate").CanSpawnCar);

        // RT0 ends the track: it is left out of the resulting seed and turns car spawning off.
        Do("type SeedField T0 T3 T4 T2 T7 RT0", "button ManualSeed");
        Assert.Equal("T0 T3 T4 T2 T7", AwaitSeed());
        AssertChained();
        Assert.False(Get<AllWayPoints>("Precalculate").CanSpawnCar);

        // A seed with no finish still lays its pieces after T0 but leaves the result text empty.
        Do("type SeedField T0 T1 T2", "button ManualSeed", "frames 5");
        Assert.Equal(new[] { "T1", "T2" }, LaidPieces());
        Assert.Equal("", Get<InputField>("SeedResults").text);
    }

    [Fact]
    public void StartPiecesHandTheirStartPointsToAllWayPoints()
    {
        AllWayPoints ways = Get<AllWayPoints>("Precalculate");
        // After one frame the start points are StartPoint1 and StartPoint2, with the oncoming ones
        // under StartingLine. After T0 T1 T7 is built, all of them belong to the GameController
        // start piece.
        Frames(1);
        Assert.Equal(new[] { "StartPoint1", "StartPoint2" }, ways.StartingPoints.Select(p => p.name));
        Assert.Same(Named("StartingLine").transform, ways.OncomingStartingPoints[1].parent);

        Do("type SeedField T0 T1 T7", "button ManualSeed");
        AwaitSeed();
        Transform start = GameObject.FindWithTag("GameController").transform;
        Assert.All(ways.StartingPoints.Concat(ways.OncomingStartingPoints), p => Assert.Same(start, p.parent));
    }
}
