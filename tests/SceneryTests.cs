/*
 * Checks the scenery behaviours frame by frame: the pause menu and minimap, the light swap, the
 * crossroad cars, the brake trigger, the ferris wheel with its followers, and distance culling.
 * Each case moves objects with the place command and then runs frames so that each behaviour's
 * per-frame code can react.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : SceneTest
{
    [Fact]
    public void PauseMenuWidensTheMinimapOverTheTrackAndCloses()
    {
        AwaitSeed();
        Camera minimap = Get<Camera>("SpawnerCamera");
        PauseDetection pause = Get<PauseDetection>("PauseDetection");
        // Pressing m opens the menu and shows the cursor. Over 60 frames the minimap widens to
        // full width, sets its size to PointsDist clamped to 100 to 1100, and centres in x between
        // the first and last ObjectID found.
        Do("press m", "frames 60");
        Assert.True(Named("MenuCanvas").activeSelf && Cursor.visible);
        Assert.Equal(1, minimap.rect.width, 2);
        Assert.Equal(Mathf.Clamp(pause.PointsDist, 100, 1100), minimap.orthographicSize, 0);
        ObjectID[] ids = Object.FindObjectsOfType<ObjectID>();
        Assert.Equal((ids[0].transform.position.x + ids.Last().transform.position.x) / 2, minimap.transform.position.x, 0);

        // Closing the menu hides the cursor and returns the minimap to quarter width at size 100.
        // It sits 15 units above the camera placed at (40, 5, 60) and looks straight down with the
        // camera's 90 degree yaw.
        Do("button HideMenu", "place MainCamera 40 5 60 90", "frames 60");
        Assert.False(Named("MenuCanvas").activeSelf || Cursor.visible);
        Assert.Equal(0.25, minimap.rect.width, 2);
        Assert.Equal(100, minimap.orthographicSize, 0);
        Assert.Equal(new Vector3(40, 20, 60).ToString(), minimap.transform.position.ToString());
        Assert.Equal(new Vector3(90, 90, 0).ToString(), minimap.transform.eulerAngles.ToString());

        // Joystick button 5 opens the menu as well.
        Do("press joystick button 5");
        Assert.True(Named("MenuCanvas").activeSelf);
    }

    [Fact]
    public void LightsSwapEveryTenSeconds()
    {
        Transform normal = Named("NormalLight").transform, crossroad = Named("CrossRoadLight").transform;
        // After one frame the crossroad light is up at 0 and the normal light is sunk to -20. The
        // two swap after 500 frames and swap back after another 500.
        Frames(1);
        Assert.Equal((-20f, 0f), (normal.position.y, crossroad.position.y));
        Frames(500);
        Assert.Equal((0f, -20f), (normal.position.y, crossroad.position.y));
        Frames(500);
        Assert.Equal((-20f, 0f), (normal.position.y, crossroad.position.y));
    }

    [Fact]
    public void CarsWrapAndTheFirstLaneSlowsBeforeABox()
    {
        CrossRoadCars cars = Get<CrossRoadCars>("Crossroad");
        // Cars placed past either end of the road wrap around: Car2 at z -254.9 comes back at
        // local z 55, and Car3 at -145.1 comes back at -55.
        Do("place Car2 -2 0 -254.9", "place Car3 2 0 -145.1", "frames 1");
        Assert.Equal((55f, -55f), (Named("Car2").transform.localPosition.z, Named("Car3").transform.localPosition.z));

        // With Car1 on the first lane at z -182, ahead of the box, the speed drops to 1; at -230
        // it is back to 10.
        Do("place Car1 -6 0 -182", "frames 10");
        Assert.Equal(1, cars.CarSpeed);
        Do("place Car1 -6 0 -230", "frames 10");
        Assert.Equal(10, cars.CarSpeed);
    }

    [Fact]
    public void BrakeTriggerBrakesOnlyForTheNamedCars()
    {
        CarTrigger trigger = Get<CarTrigger>("BrakeTrigger");
        // Car4 inside the trigger does not brake. Car2 in the same spot does, and braking stops
        // once Car2 leaves.
        Do("place Car4 -2 0 -200", "frames 1");
        Assert.False(trigger.IsBraking);
        Do("place Car4 6 0 -240", "place Car2 -2 0 -200", "frames 1");
        Assert.True(trigger.IsBraking);
        Do("place Car2 -2 0 -240", "frames 1");
        Assert.False(trigger.IsBraking);
    }

    [Fact]
    public void FerrisWheelSpinsAndFollowersFollow()
    {
        // After 50 frames the wheel has turned 10 degrees about x. The camera follower sits on the
        // camera, and the player follower sits 10 units above the player with the player's yaw.
        Do("place MainCamera 5 6 7", "place Player_Human 30 0 40 90", "frames 50");
        Assert.Equal(new Vector3(10, 0, 0).ToString(), Named("FerrisWheel").transform.localEulerAngles.ToString());
        Assert.Equal(new Vector3(5, 6, 7).ToString(), Named("CameraFollower").transform.position.ToString());
        Assert.Equal(new Vector3(30, 10, 40).ToString(), Named("PlayerFollower").transform.position.ToString());
        Assert.Equal(90, Named("PlayerFollower").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void CullingSwitchesFarRenderersOffAndLeavesThePlayersAlone()
    {
        MeshRenderer near = Get<MeshRenderer>("NearRenderer"), player = Get<MeshRenderer>("Player_Human");
        // The first frame turns the near renderer on and the far one off. With the camera 1000
        // units away the near one turns off while the player's stays on, and a player renderer
        // switched off by hand stays off after the camera returns.
        Do("frames 1");
        Assert.True(near.enabled && !Get<MeshRenderer>("FarRenderer").enabled);
        Do("place MainCamera 1000 0 0", "frames 1");
        Assert.True(!near.enabled && player.enabled);
        player.enabled = false;
        Do("place MainCamera 0 0 0", "frames 1");
        Assert.True(near.enabled && !player.enabled);
    }
}
