/*
 * Tests the wrapper that starts the slots game in demo or action mode, along with the slots camera
 * and the bet button. The Wrapper helper builds a _3DSlotsWrapper with minimal prefabs and a
 * SceneCamera child. Tests then step the engine and check the created instances, the static state
 * exposed through the Slots alias, and the LocalGame references.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Slots = ZaldaLor._3DSlots;

public class SlotsTests : GameTest
{
    /// <summary>
    /// The demo flag sets playDemoOnStartup, mode sets startMode, and enabled sets the component's
    /// enabled flag before it first runs.
    /// </summary>
    static _3DSlotsWrapper Wrapper(bool demo, Slots.GamePlayModes mode = Slots.GamePlayModes.Action, bool enabled = true)
    {
        return Scene.Build("3DSlots", g => Scene.Add<_3DSlotsWrapper>(g, w =>
        {
            w.enabled = enabled;
            w.playDemoOnStartup = demo;
            w.startMode = mode;
            w.fadeCanvasPrefab = Scene.Prefab("FadeCanvas", p => Scene.Add<Canvas>(p));
            w.casinoGamePrefab = Scene.Prefab("CasinoGame", p => { });
            w.demoObjectsPrefab = Scene.Prefab("DemoObjects", p => Scene.Add<GameManager>(p));
            w.gameManagerPrefab = Scene.Prefab("GameManager", p => Scene.Add<GameManager>(p));
            w.actionCanvasPrefab = Scene.Prefab("ActionCanvas", p => Scene.Add<Canvas>(p));
            w.sceneCamera = Scene.Child(g, "SceneCamera");
        })).GetComponent<_3DSlotsWrapper>();
    }

    [Fact]
    public void DemoStartCreatesTheDemoAndCasinoGameAndRestartsIt()
    {
        var wrapper = Wrapper(true);
        Engine.Step(2);
        Assert.NotNull(wrapper.transform.Find("FadeCanvas(Clone)"));
        var demo = wrapper.demoObjectsInstance;
        Assert.True(demo.activeSelf);
        Assert.Equal("CasinoGame", LocalGame.gameManager.casinoGame.name);
        Assert.Same(demo, LocalGame.gameManager.gameObject);

        // With a 0.5 delay the old demo instance is still in place after 20 steps and replaced
        // after 30, so the restart is deferred and then creates a new instance.
        wrapper.RestartDemo(0.5f);
        Engine.Step(20);
        Assert.Same(demo, wrapper.demoObjectsInstance);
        Engine.Step(10);
        Assert.False(demo);
        Assert.True(wrapper.demoObjectsInstance);
    }

    [Fact]
    public void ActionStartBuildsTheCoreWhoseLicenceCheckRefusesAndShutsGameplayDown()
    {
        var wrapper = Wrapper(false);
        Engine.Step();
        Assert.True(wrapper.LDSlots.GetComponent<Slots>());
        Assert.Equal("_GameManager", wrapper.gameManager.name);
        // After the first step the core reports itself initialized while the play mode reads None.
        // Two steps later the action canvas is absent and the expired-licence label has been
        // drawn.
        Assert.True(Slots.IsGameManagerInitialized);
        Assert.Equal(Slots.GamePlayModes.None, Slots.GamePlayMode);

        Engine.Step(2);
        Assert.False(Slots.ActionCanvas);
        Assert.Same(wrapper.sceneCamera, Slots.SceneCamera);
        Assert.Contains("LICENSE HAS EXPIRED", Engine.LastLabel);

        // Triggering a reel after the refusal leaves the mode at None and creates no slots canvas.
        wrapper.gameManager.TriggerSlotReel();
        Engine.Step();
        Assert.Equal(Slots.GamePlayModes.None, Slots.GamePlayMode);
        Assert.False(Slots.SlotsCanvas);
    }

    [Fact]
    public void SlotsCameraMovesToItsTargetAndSnapsWithinATenth()
    {
        Wrapper(false, Slots.GamePlayModes.Hybrid, enabled: false);
        var texture = new RenderTexture(256, 256, 0);
        var camera = Scene.Build("SlotsCamera", g => Scene.Add<SlotsCamera>(g, c =>
        {
            c.slotsBackground = Scene.Child(g, "Background");
            c.slotsBackground.SetActive(false);
            c.multiScreenPosition = new Vector3(0, 0, 10);
            c.renderTexture = texture;
        }));
        // The background is set inactive before the camera starts and is expected to be active
        // afterwards, and the camera renders into the given texture.
        Assert.True(camera.GetComponent<SlotsCamera>().slotsBackground.activeSelf);
        Assert.Same(texture, camera.GetComponent<Camera>().targetTexture);

        // After 10 steps z lies between 5 and 9.9, still approaching 10. After 40 more it equals
        // 10 exactly, matching a snap once the camera is within a tenth of the target.
        Engine.Step(10);
        Assert.InRange(camera.transform.position.z, 5f, 9.9f);
        Engine.Step(40);
        Assert.Equal(10f, camera.transform.position.z);
    }

    [Fact]
    public void BetButtonIsOnlyEnabledWithABetAndCachesIt()
    {
        Scene.Build("PlayerManager", g => Scene.Add<PlayerManager>(g));
        var group = Scene.Build("Bets", g => Scene.Add<ToggleGroup>(g)).GetComponent<ToggleGroup>();
        var bet = Scene.Add<Toggle>(Scene.Child(group.gameObject, "Bet10"), t => t.group = group);
        var watcher = Scene.Build("SpinButton", g => { Scene.Add<Button>(g); Scene.Add<BetWatcher>(g, w => w.betsToggleGroup = group); }).GetComponent<BetWatcher>();
        // With no toggle on, the button starts non-interactable. Turning Bet10 on enables it after
        // one step, and SetCasinoBet then stores that toggle as the player's cached bet.
        Engine.Step();
        Assert.False(watcher.button.interactable);

        bet.isOn = true;
        Engine.Step();
        Assert.True(watcher.button.interactable);
        watcher.SetCasinoBet(group);
        Assert.Same(bet, LocalGame.playerManager.cachedBet);
    }
}
