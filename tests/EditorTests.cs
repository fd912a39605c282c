/*
 * Drives the track editor through the example's commands and checks that the seed text follows
 * each placed or removed block. It also checks that placing RT0 finishes the track, that later
 * placement is refused, and that reset and a second switch restore the starting state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : SceneTest
{
    [Fact]
    public void EditorPlacesRemovesAndFinishesWithRT0ThenRefusesToPlace()
    {
        TrackCreation creation = Get<TrackCreation>("CreationObject");
        InputField seed = Get<InputField>("SeedOutput");
        AwaitSeed();
        Do("button CreationSwitch", "frames 1");
        Assert.True(Named("SecondaryCanvas").activeSelf && Named("EditorCamera").activeSelf && !Named("PrimaryCanvas").activeSelf);
        Assert.False(Get<AllWayPoints>("Precalculate").CanSpawnCar);
        Assert.Equal("T0 ", seed.text);

        // Each scroll steps the chosen block, and ctrl+left click places it, appending its id and
        // a space to the seed. Ctrl+right click removes the last one, so three removals leave only
        // T0, the one block that stays.
        Do("scroll 1", "press left ctrl+mouse 0", "scroll 1", "press left ctrl+mouse 0");
        Assert.Equal("T0 T2 T3 ", seed.text);
        Do("press left ctrl+mouse 1", "press left ctrl+mouse 1", "press left ctrl+mouse 1");
        Assert.Equal("T0 ", seed.text);
        Assert.Single(creation.SpawnedBlocks);

        // Six more scrolls reach the finish. Placing it appends T7 and then RT0 with no trailing
        // space. Scrolling back and placing again changes nothing, and BlockIndex is left at 6.
        Do("scroll 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1", "press left ctrl+mouse 0");
        Assert.Equal("T0 T7 RT0", seed.text);
        Do("scroll -1", "press left ctrl+mouse 0");
        Assert.Equal("T0 T7 RT0", seed.text);
        Assert.Equal(6, creation.BlockIndex);
        Assert.Equal(new[] { "T0", "T7" }, creation.SpawnedBlocks.Select(b => b.GetComponent<ObjectID>().GOID));
        // Within 30 frames the preview block has moved onto the editor camera's position.
        Frames(30);
        Assert.True(Vector3.Distance(creation.PreviewBlock.transform.position, creation.EditorCamera.position) < 0.01f);

        // Reset returns the seed to T0 with a single piece under RoomParent. The second
        // CreationSwitch brings back the main canvas and hides the editor and its preview.
        Do("button ResetEditor", "frames 1");
        Assert.Equal("T0 ", seed.text);
        Assert.Single(Named("RoomParent").transform.Cast<Transform>());
        Do("button CreationSwitch", "frames 1");
        Assert.True(Named("PrimaryCanvas").activeSelf && !Named("CreationObject").activeSelf && !creation.PreviewBlock.activeSelf);
    }
}
