/*
 * Checks scene components, mostly one per test: cursor locking, displays, aspect-based
 * positioning, facing the camera, markers, timed lines and lifetimes, reparenting, music, vehicle
 * readiness, gamepad menu input and two editor helpers. Each test builds only the objects the
 * component needs, steps frames, then asserts on engine state such as Cursor, Display and Time, or
 * on the component's own fields.
 */
using System.Collections.Generic;
using O3DWB;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
    [Fact]
    public void MouseCursorHandlerKeepsTheLockStateAndHidesALockedCursor()
    {
        // After the first frame the lock mode is forced to None, and the next frame must restore
        // Locked and hide the cursor. This shows the handler reapplies its mode after starting,
        // not only once.
        Scene.Build("Cursor", g => Scene.Add<MouseCursorHandler>(g, m => m.cursorLockMode = CursorLockMode.Locked));
        Engine.Step();
        Cursor.lockState = CursorLockMode.None;
        Engine.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void MultiDisplayActivatesTheSecondDisplayWhenThereIsOne()
    {
        // Two displays are installed before the component starts, and both must end up active.
        Display.displays = new[] { new Display(), new Display() };
        Scene.Build("Displays", g => Scene.Add<MultiDisplay>(g));
        Engine.Step();
        Assert.True(Display.displays[0].active && Display.displays[1].active);
    }

    [Fact]
    public void AspectRatioMoverPicksTheDistanceForTheScreenShape()
    {
        var camera = Scene.Build("Camera", g => { g.tag = "MainCamera"; Scene.Add<Camera>(g); }).GetComponent<Camera>();
        var mover = Scene.Build("Mover", g => Scene.Add<AspectRatio43Mover>(g)).GetComponent<AspectRatio43Mover>();
        // For aspects 4:3, 16:9 and 2:1, the mover's z must equal Dist43, Dist169 and Dist189
        // respectively, so 2:1 falls into the 18:9 case.
        foreach (var (aspect, z) in new[] { (4f / 3f, mover.Dist43), (16f / 9f, mover.Dist169), (2f, mover.Dist189) })
        {
            camera.aspect = aspect;
            Engine.Step();
            Assert.Equal(z, mover.transform.position.z);
        }
    }

    [Fact]
    public void AutofaceCameraFacesTheCameraPlusItsOffset()
    {
        // The camera is at (0, 0, -10). A label at the origin facing it would point to -z, so the
        // 180-degree offset turns it to +z.
        Scene.Build("Camera", g => { g.tag = "MainCamera"; g.transform.position = new Vector3(0, 0, -10); Scene.Add<Camera>(g); });
        var face = Scene.Build("Label", g => Scene.Add<AutofaceCamera>(g, a => a.rotationOffset = new Vector3(0, 180, 0)));
        Engine.Step();
        Assert.Equal(Vector3.forward, face.transform.forward);
    }

    [Fact]
    public void TargetMarkerTogglesItsLinesOnlyWhileEnabled()
    {
        // The marker's first child, Line, has its own child, Inner. Disabling markers deactivates
        // Line but leaves Inner's own flag on. While the component is disabled,
        // EnableTargetMarkers(true) does not reactivate Line.
        var marker = Scene.Build("Marker", g => { Scene.Add<TargetMarker>(g); Scene.Child(Scene.Child(g, "Line"), "Inner"); }).GetComponent<TargetMarker>();
        var line = marker.transform.GetChild(0).gameObject;
        marker.EnableTargetMarkers(false);
        Assert.False(line.activeSelf);
        Assert.True(line.transform.GetChild(0).gameObject.activeSelf);
        marker.enabled = false;
        marker.EnableTargetMarkers(true);
        Assert.False(line.activeSelf);
    }

    [Fact]
    public void LineRenderDataRebuildsTheLineWhenItsTimeRunsOut()
    {
        // With 0.1 seconds to display, the points stay empty through 3 frames. By 7 frames the
        // line has deactivated and holds two points, from the origin to (15, 0, 0).
        var line = Scene.Build("Line", g => Scene.Add<LineRenderData>(g, l => { l.active = true; l.timeToDisplay = 0.1f; })).GetComponent<LineRenderData>();
        Engine.Step(3);
        Assert.Empty(line.points);
        Engine.Step(4);
        Assert.False(line.active);
        Assert.Equal(new List<Vector3> { Vector3.zero, new Vector3(15, 0, 0) }, line.points);
    }

    [Fact]
    public void LifeTimeDestroysItsObjectAfterItsLifetime()
    {
        // A 0.1-second lifetime survives 4 frames and is gone by 8. The bool checks use Unity's
        // destroyed-object comparison.
        var effect = Scene.Build("Effect", g => Scene.Add<LifeTime>(g, l => l.Lifetime = 0.1f));
        Engine.Step(4);
        Assert.True(effect);
        Engine.Step(4);
        Assert.False(effect);
    }

    [Fact]
    public void MoveToRootOnStartKeepsTheWorldPosition()
    {
        var parent = Scene.Build("Parent", g => g.transform.position = new Vector3(5, 0, 0));
        // The child at local (1, 0, 0) under a parent at (5, 0, 0) must keep world position (6, 0,
        // 0) after moving to the root.
        var child = Scene.Child(parent, "Child", 1, 0, 0);
        Scene.Add<MoveToRootOnStart>(child);
        Engine.Step();
        Assert.Null(child.transform.parent);
        Assert.Equal(new Vector3(6, 0, 0), child.transform.position);
    }

    [Fact]
    public void WaypointHidesItsRendererAndBGMWatcherKillsTheMusic()
    {
        var waypoint = Scene.Build("Waypoint", g => { Scene.Add<Renderer>(g); Scene.Add<Waypoint>(g); });
        // An empty object named BGMPlayer is what KillBGM is expected to find and destroy.
        var music = Scene.Build("BGMPlayer", g => { });
        var watcher = Scene.Build("Watcher", g => Scene.Add<BGMWatcher>(g)).GetComponent<BGMWatcher>();
        Engine.Step();
        Assert.False(waypoint.GetComponent<Renderer>().enabled);
        watcher.KillBGM();
        Engine.Step();
        Assert.False(music);
    }

    [Fact]
    public void PlayerVehicleStartsDisabledAndIsReadiedAndDisabledAfterItsDelays()
    {
        // Creating the vehicle registers it as LocalGame.localPlayer and links it to the manager's
        // character before any frame runs.
        Scene.Build("PlayerManager", g => { Scene.Add<PlayerManager>(g); Scene.Add<PlayerCharacter>(g); });
        var vehicle = Scene.Build("Car", g => { Scene.Add<RCC_CarControllerV3>(g); Scene.Add<PlayerVehicle>(g); }).GetComponent<PlayerVehicle>();
        Assert.Same(vehicle, LocalGame.localPlayer);
        Assert.Same(LocalGame.playerManager.playerCharacter, vehicle.playerCharacter);
        Assert.False(vehicle.vehicle.enabled);
        // ReadyPlayer(0.1) keeps the controller disabled through 3 frames and enables it by 6.
        // DisablePlayer turns it off within one frame.
        vehicle.StartCoroutine(vehicle.ReadyPlayer(0.1f));
        Engine.Step(3);
        Assert.False(vehicle.vehicle.enabled);
        Engine.Step(3);
        Assert.True(vehicle.vehicle.enabled);
        vehicle.StartCoroutine(vehicle.DisablePlayer());
        Engine.Step();
        Assert.False(vehicle.vehicle.enabled);
    }

    [Fact]
    public void GameControllerResumesTheGameAndChangesTheCamera()
    {
        var options = Scene.Build("Options", g => Scene.Add<HR_OptionsHandler>(g)).GetComponent<HR_OptionsHandler>();
        Scene.Build("Gamepad", g => Scene.Add<GameController>(g));
        // With the game paused, Select resumes it and X switches the options handler to camera
        // mode 1 within 3 frames.
        Time.timeScale = 0f;
        Engine.Press("GC_Select");
        Engine.Press("GC_Button_X");
        Engine.Step(3);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, options.cameraMode);
    }

    [Fact]
    public void HierarchySnapMovesThePivotToTheDestinationAndNamesAreMadeUnique()
    {
        var root = Scene.Build("Root", g => g.transform.position = new Vector3(2, 0, 0));
        var child = Scene.Child(root, "Child", 0, 1, 0);
        // Snapping shifts the hierarchy by destination minus pivot, (5, 0, 0) − (1, 0, 0) = (4, 0,
        // 0), moving the child from (2, 1, 0) to (6, 1, 0).
        ObjectHierarchySnap.Snap(root, new Vector3(1, 0, 0), new Vector3(5, 0, 0));
        Assert.Equal(new Vector3(6, 1, 0), child.transform.position);

        // A name not in use comes back unchanged. When Wall and Wall0 are taken, the generator
        // returns Wall1.
        Assert.Equal("Wall", UniqueEntityNameGenerator.GenerateUniqueName("Wall", new List<string> { "Door" }));
        Assert.Equal("Wall1", UniqueEntityNameGenerator.GenerateUniqueName("Wall", new List<string> { "Wall", "Wall0" }));
    }
}
