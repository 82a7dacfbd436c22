/*
 * Exercises the menu and HUD screens through scene-level tests. Each test boots or builds a small
 * scene, advances the engine a set number of steps, and then asserts on the resulting components.
 * The UIManager tests check two things: booting leaves one PlayerManager and one SceneLoader clone
 * even when a second UIManager appears, and menus and canvases open and close on demand. Other
 * tests cover the ad button's delayed hide, the option side menu's slide and music volume,
 * GameMenu highlighting, the GameTimeWatcher countdown display and blinking, and colour mirroring
 * from a button's state.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void UIManagerSpawnsItsManagersOnceAndShowsAndHidesTheMainMenu()
    {
        var ui = Boot().uiManager;
        // A second UIManager with the same prefabs is built to check that managers spawn only
        // once. After two steps the test expects a single PlayerManager, a single SceneLoader
        // clone, and the booted instance still registered in LocalGame.
        Scene.Build("UIManager copy", g => Scene.Add<UIManager>(g, u => { u.playerManagerPrefab = ui.playerManagerPrefab; u.sceneLoaderPrefab = ui.sceneLoaderPrefab; }));
        Engine.Step(2);
        Assert.Single(Object.FindObjectsOfType<PlayerManager>());
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "SceneLoader(Clone)");
        Assert.Same(ui, LocalGame.uiManager);

        var menu = ui.mainMenu;
        ui.HideMainMenu();
        // Hiding must both deactivate the menu object and disable its canvas, so either one left
        // on fails the assertion.
        Assert.False(menu.gameObject.activeSelf || menu.MainMenuCanvas.enabled);
        ui.eventDisplayMainMenu.Invoke();
        Assert.True(menu.gameObject.activeSelf && menu.MainMenuCanvas.enabled);

        // Destroying the menu forces ShowMainMenu to build a new one. The step lets the
        // destruction take effect, and the replacement is expected to be named MainMenu rather
        // than carrying a clone suffix.
        Object.Destroy(menu.gameObject);
        Engine.Step();
        ui.ShowMainMenu();
        Assert.Equal("MainMenu", ui.mainMenu.name);
        Assert.NotSame(menu, ui.mainMenu);
    }

    [Fact]
    public void UIManagerShowsAndHidesTheAccountScreenCanvasesAndFallbackCamera()
    {
        var boot = Boot();
        var ui = boot.uiManager;
        ui.DisplayAccountScreen();
        Assert.True(boot.userManager.AccountCanvas.enabled && boot.userManager.UserManagementCanvas.enabled);
        ui.HideAccountScreen();
        Assert.False(boot.userManager.AccountCanvas.enabled || boot.userManager.UserManagementCanvas.enabled);

        // The IAP and ad canvases are opened through their events with true, and the privacy
        // canvas is opened directly, so both routes are covered.
        ui.eventDisplayIAPCanvas.Invoke(true);
        ui.eventDisplayAdCanvas.Invoke(true);
        ui.DisplayPrivacyCanvas();
        var canvases = new[] { ui.iapCanvasInstance, ui.adCanvasInstance, ui.privacyCanvasInstance };
        Assert.All(canvases, c => Assert.True(c.activeInHierarchy));
        ui.HideIAPCanvas(); ui.HideAdCanvas(); ui.HidePrivacyCanvas();
        // Assert.False on a GameObject uses Unity's implicit conversion, which turns false only
        // once the object is destroyed. The hide calls are therefore expected to destroy the
        // instances, and the step lets that destruction complete.
        Engine.Step();
        Assert.All(canvases, c => Assert.False(c));

        ui.SetDummyCameraActive(false);
        Assert.False(ui.uiFallbackCamera.gameObject.activeSelf);
    }

    [Fact]
    public void AdCanvasButtonShowsTheAdCanvasAndHidesItAfterTheClickSound()
    {
        var ui = Boot().uiManager;
        var button = Scene.Build("AdButton", g => Scene.Add<AdCanvasButton>(g, b =>
        {
            b.buttonAudio = Scene.Add<AudioSource>(g);
            // A 4410-sample clip at 44100 Hz lasts 0.1 seconds. The canvas survives three steps
            // after the back button and is gone after six, so the hide waits for the playing click
            // instead of happening at once.
            b.buttonAudio.clip = AudioClip.Create("click", 4410, 1, 44100, false);
        })).GetComponent<AdCanvasButton>();
        button.OnButtonDown();
        var canvas = ui.adCanvasInstance;
        Assert.True(canvas);

        button.buttonAudio.Play();
        button.OnBackButtonDown();
        Engine.Step(3);
        Assert.True(canvas);
        Engine.Step(3);
        Assert.False(canvas);
    }

    [Fact]
    public void OptionSideMenuSlidesSetsTheMusicVolumeAndShowsAVideoAd()
    {
        // The AdvertisementManager sits on a child named Panel, which is the child that
        // GetChild(0) returns and that the menu slides.
        var menu = Scene.Build("Options", g => { Scene.Add<OptionSideMenu>(g); Scene.Add<AdvertisementManager>(Scene.Child(g, "Panel")); }).GetComponent<OptionSideMenu>();
        var panel = menu.transform.GetChild(0);
        menu.OnMenuSwitchButton();
        // One switch moves the panel to x 380 and a second returns it to the origin, so the button
        // toggles between those two positions.
        Assert.Equal(new Vector3(380, 0, 0), panel.localPosition);
        menu.OnMenuSwitchButton();
        Assert.Equal(Vector3.zero, panel.localPosition);

        // The music object carries the MainMusic tag, and the test expects the slider's 0.3 to
        // arrive as that object's AudioSource volume.
        var music = Scene.Build("Music", g => { g.tag = "MainMusic"; Scene.Add<MusicScript>(g); });
        var slider = Scene.Build("Slider", g => Scene.Add<Slider>(g, s => s.value = 0.3f));
        menu.setMusicAmount(slider);
        Assert.Equal(0.3f, music.GetComponent<AudioSource>().volume);

        // Before Advertisement.Initialize no ad is shown. After it, one call records a single
        // video placement.
        menu.ShowVid();
        Assert.Empty(Advertisement.Shown);
        Advertisement.Initialize("game", true);
        menu.ShowVid();
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
    }

    [Fact]
    public void GameMenuHighlightsOnlyTheActiveButton()
    {
        var menu = ScriptableObject.CreateInstance<GameMenu>();
        menu.buttonGradientNormal = ScriptableObject.CreateInstance<TMP_ColorGradient>();
        menu.buttonGradientHighlight = ScriptableObject.CreateInstance<TMP_ColorGradient>();
        for (int i = 0; i < 3; i++)
            menu.menuButtons.Add(new GameMenu.MenuButton { gameObject = Scene.Build("Button" + i, g => Scene.Add<TextMeshProUGUI>(g)) });
        // With three buttons and index 1, only the middle button gets the highlight preset, the
        // other two keep the normal one, and activeButton refers to the middle button.
        menu.SetActiveButton(1);
        var presets = menu.menuButtons.Select(b => b.gameObject.GetComponent<TextMeshProUGUI>().colorGradientPreset).ToArray();
        Assert.Equal(new[] { menu.buttonGradientNormal, menu.buttonGradientHighlight, menu.buttonGradientNormal }, presets);
        Assert.Same(menu.menuButtons[1].gameObject, menu.activeButton.gameObject);
    }

    /// <summary>
    /// Builds a two-key gradient running from one colour at 0 to another at 1. It is used both to
    /// configure the watcher and to compute expected colours.
    /// </summary>
    static Gradient Fade(Color from, Color to)
    {
        return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) } };
    }

    [Fact]
    public void GameTimeWatcherShowsTheCountdownGaugeTintsAndBlinksBelowTheThreshold()
    {
        var timer = Scene.Build("Timer", g => Scene.Add<SimpleCountdownTimer>(g, t => t.duration = 10)).GetComponent<SimpleCountdownTimer>();
        var watcher = Scene.Build("Watcher", g => Scene.Add<GameTimeWatcher>(g, w =>
        {
            w.targetTimer = timer;
            Scene.Wire(w);
            w.hideTextBeforeThreshold = true;
            w.gaugeTextUsesGradient = false;
            w.textGradient = Fade(Color.red, Color.green);
            w.gaugeGradient = Fade(Color.black, Color.white);
            w.otherTexts.Add(Scene.Add<TextMeshProUGUI>(Scene.Child(g, "Other")));
            Scene.Add<Image>(Scene.Child(g, "Blink")).gameObject.AddComponent<BlinkComponent>();
        })).GetComponent<GameTimeWatcher>();
        var blink = watcher.GetComponentInChildren<BlinkComponent>();
        // After five steps the ten-second timer reads 0:09.x. Because hideTextBeforeThreshold is
        // set, the gauge text stays disabled, and because it does not use the gradient it stays
        // white. The fill stays just under 1, while the gauge and the other texts take gradient
        // colours evaluated at the remaining percent.
        Engine.Step(5);
        Assert.StartsWith("0:09.", watcher.gaugeText.text);
        Assert.False(watcher.gaugeText.enabled);
        Assert.Equal(Color.white.ToString(), watcher.gaugeText.color.ToString());
        Assert.InRange(watcher.timeGauge.fillAmount, 0.99f, 0.9999f);
        Assert.Equal(Fade(Color.black, Color.white).Evaluate(timer.RemainingTimerPercent()).ToString(), watcher.timeGauge.color.ToString());
        Assert.Equal(watcher.textGradient.Evaluate(timer.RemainingTimerPercent()).ToString(), watcher.otherTexts[0].color.ToString());
        Assert.False(blink.doBlink);

        // With gradient text and seconds-only display switched on, 400 more steps bring the
        // remaining time to about one second. At that point the text reads 1, becomes visible,
        // takes the gradient colour, and blinking starts.
        watcher.gaugeTextUsesGradient = true;
        watcher.displaySecondsOnly = true;
        Engine.Step(400);
        Assert.Equal("1", watcher.gaugeText.text);
        Assert.True(watcher.gaugeText.enabled);
        Assert.Equal(watcher.textGradient.Evaluate(timer.RemainingTimerPercent()).ToString(), watcher.gaugeText.color.ToString());
        Assert.True(blink.doBlink);
        // Over 30 steps the blink image must be seen both enabled and disabled, which gives two
        // distinct values in the set.
        var seen = new HashSet<bool>();
        for (int i = 0; i < 30; i++) { Engine.Step(); seen.Add(blink.GetComponent<Image>().enabled); }
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void GameTimeWatcherCountsTimePlayedWithoutATimer()
    {
        // With no targetTimer the watcher tracks time played, and after 70 steps it shows 0:01,
        // one second in minutes-and-seconds form.
        var watcher = Scene.Build("Watcher", g => Scene.Add<GameTimeWatcher>(g, w => Scene.Wire(w))).GetComponent<GameTimeWatcher>();
        Engine.Step(70);
        Assert.True(watcher.trackTimePlayed);
        Assert.Equal("0:01", watcher.gaugeText.text);
    }

    [Fact]
    public void ButtonColoursFollowTheButtonsState()
    {
        // The image and the label both mirror the button's colour block: green while the button is
        // interactable and red once it is not, each change appearing after one step.
        var button = Scene.Build("Button", g => Scene.Add<Button>(g, b => b.colors = new ColorBlock { normalColor = Color.green, disabledColor = Color.red })).GetComponent<Button>();
        var image = Scene.Build("Image", g => Scene.Add<ImageUseButtonColor>(g, c => { Scene.Add<Image>(g); Scene.Set(c, "sourceButton", button); })).GetComponent<Image>();
        var label = Scene.Add<Text>(Scene.Child(button.gameObject, "Label"));
        Scene.Set(Scene.Add<WatchRewardAdButton>(button.gameObject), "labelText", label);
        Engine.Step();
        Assert.Equal(Color.green, image.color);
        Assert.Equal(Color.green, label.color);
        button.interactable = false;
        Engine.Step();
        Assert.Equal(Color.red, image.color);
        Assert.Equal(Color.red, label.color);
    }
}
