/*
 * Covers saved player data reached through the boot scene: character data, inventory loadouts and
 * counts, the rate-us prompt and rewarded ads. Every test starts from GameTest.Boot, directly or
 * through Prompter, which registers the given accounts and runs the boot scene's first frame. Some
 * tests then log in before touching LocalGame.playerManager. Persistence is checked by saving and
 * reloading, or by logging out and back in, rather than by reading stored values.
 */
using System;
using System.Linq;
using Combu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PlayerDataTests : GameTest
{
    [Fact]
    public void CharacterDataStartsFromTheTemplateIsSavedAndUnlocksOwnedCars()
    {
        // After the first login only the first car is unlocked. The character's data is a
        // different object from its template, so the edits below must not reach the template.
        var um = Boot("alice").userManager;
        Login(um, "alice");
        var character = LocalGame.playerManager.playerCharacter;
        Assert.Equal(new[] { true, false, false, false, false }, HR_PlayerCars.Instance.cars.Select(c => c.unlocked));
        Assert.NotSame(character.newPlayerTemplate, character.data);

        // Owning car 3 and a best score survive a save and reload, which unlocks the third car.
        // The template still shows car 3 as unowned.
        character.data.playerCar3Owned = 1;
        character.data.bestScoreOneWay = 1234;
        character.SaveCharacterData();
        Assert.Contains("playerInfo", CombuManager.localUser.customData.Keys);
        character.LoadCharacterData();
        Assert.Equal(1234, character.data.bestScoreOneWay);
        Assert.Equal(0, character.newPlayerTemplate.playerCar3Owned);
        Assert.Equal(new[] { true, false, true, false, false }, HR_PlayerCars.Instance.cars.Select(c => c.unlocked));

        // After logging out and back in, loading player data marks the game as not new, and the
        // saved best score loads again.
        um.UserLogout();
        Login(um, "alice");
        LocalGame.playerManager.playerInfo.LoadPlayerData();
        Assert.False(LocalGame.playerManager.isNewGame);
        character.LoadCharacterData();
        Assert.Equal(1234, character.data.bestScoreOneWay);
    }

    /// <summary>
    /// Renders the inventory as each entry's item name followed by its stack size, comma-joined,
    /// for example Hull1,Turret1,Airstrike2,Mininuke1.
    /// </summary>
    static string Contents(CharacterInventory inv)
    {
        return string.Join(",", inv.itemsInInventory.Select(e => inv.GetInventoryItemDefinition(e.inventoryItemIndex).itemName + e.stackSize));
    }

    [Fact]
    public void InitializeGivesTheDefaultLoadoutKeepsHeldItemsAndAGuestNewGameStartsOver()
    {
        var boot = Boot("alice");
        Login(boot.userManager, "alice");
        var inv = CharacterInventory.instance;
        Assert.Equal("Hull1,Turret1,Airstrike2,Mininuke1", Contents(inv));

        // After one airstrike is used, re-initializing keeps the held count at 1 rather than
        // restoring the default 2.
        inv.UseItem(boot.airstrike);
        inv.Initialize(LocalGame.playerManager.playerCharacter);
        Assert.Equal("Hull1,Turret1,Airstrike1,Mininuke1", Contents(inv));

        // For Guest, Initialize keeps the current items while isNewGame is false. Once isNewGame
        // is true, it restores the default two airstrikes.
        boot.userManager.userName = "Guest";
        LocalGame.playerManager.isNewGame = false;
        inv.Initialize(LocalGame.playerManager.playerCharacter);
        Assert.Equal("Hull1,Turret1,Airstrike1,Mininuke1", Contents(inv));
        LocalGame.playerManager.isNewGame = true;
        inv.Initialize(LocalGame.playerManager.playerCharacter);
        Assert.Equal("Hull1,Turret1,Airstrike2,Mininuke1", Contents(inv));
    }

    [Fact]
    public void StoringPickingUpAndUsingItemsKeepTheirCounts()
    {
        var boot = Boot();
        CharacterInventory inv = null;
        var rare = Scene.Item("Rare");
        rare.minItemQuantity = 2; rare.maxItemQuantity = 5;
        var bomb = Scene.Item("Bomb", true);
        bomb.destroyOnUse = true;
        // The inventory defines only hull, airstrike, Rare and Bomb. Mininuke is not among them,
        // so storing it fails.
        Scene.Build("Inventory", g => inv = Scene.Add<CharacterInventory>(g, i => i.inventoryItems.AddRange(new[] { boot.hull, boot.airstrike, rare, bomb })));

        Assert.False(inv.StoreItem(boot.mininuke, 3));
        // Rare's quantity bounds are 2 and 5, and the test expects the stored stack to lie between
        // 2 and 4, one below maxItemQuantity.
        Assert.True(inv.StoreItem(rare));
        Assert.InRange(inv.GetInventoryEntry(rare).stackSize, 2, 4);
        // Storing 0 airstrikes succeeds, and storing 2 then gives a stack of 2. Each hull store
        // adds a separate entry at index 0, so two stores give two entries.
        Assert.True(inv.StoreItem(boot.airstrike, 0));
        Assert.True(inv.StoreItem(boot.airstrike, 2));
        Assert.True(inv.StoreItem(boot.hull, 1));
        Assert.True(inv.StoreItem(boot.hull, 1));
        Assert.Equal(2, inv.itemsInInventory.Count(e => e.inventoryItemIndex == 0));
        Assert.Equal(2, inv.GetInventoryEntry(boot.airstrike).stackSize);

        var pickup = Scene.Build("Pickup", g => Scene.Add<InventoryItemPickup>(g, p => p.itemDefinition = bomb)).GetComponent<InventoryItemPickup>();
        // A pickup with quantity 0 creates an empty Bomb entry, and a pickup with the default
        // quantity raises it to 1.
        Assert.True(inv.PickupItem(pickup, 0));
        Assert.Equal(0, inv.GetInventoryEntry(bomb).stackSize);
        Assert.True(inv.PickupItem(pickup));
        Assert.Equal(1, inv.GetInventoryEntry(bomb).stackSize);

        // Two airstrikes can be used and the third use fails, yet the entry remains. Bomb is
        // destroyOnUse, so using it removes its entry. The hull cannot be used at all.
        Assert.True(inv.UseItem(boot.airstrike));
        Assert.True(inv.UseItem(boot.airstrike));
        Assert.False(inv.UseItem(boot.airstrike));
        Assert.True(inv.IsItemInInventory(boot.airstrike));
        Assert.True(inv.UseItem(bomb));
        Assert.False(inv.IsItemInInventory(bomb));
        Assert.False(inv.UseItem(boot.hull));

        var hullPickup = Scene.Build("Hull", g => Scene.Add<InventoryItemPickup>(g, p => p.itemDefinition = boot.hull)).GetComponent<InventoryItemPickup>();
        // IsTankUnlocked is false while neither definition is unlocked and true once both are.
        Assert.False(CharacterInventory.IsTankUnlocked(hullPickup, pickup));
        boot.hull.isUnlocked = bomb.isUnlocked = true;
        Assert.True(CharacterInventory.IsTankUnlocked(hullPickup, pickup));
    }

    /// <summary>
    /// Boots, sets the saved round and feedback choices, and records the last feedback date daysAgo
    /// days back in y-M-d form, or empty when daysAgo is null. It then wires a prompter with its
    /// start panel hidden and runs the check once, so the panel's active state is the result.
    /// </summary>
    UserRatingPrompter Prompter(int round, bool optedIn = false, bool optedOut = false, int? daysAgo = null)
    {
        Boot();
        var info = LocalGame.playerManager.playerInfo;
        info.currentRound = round;
        info.hasOptedToReview = optedIn;
        info.hasOptedOutOfFeedback = optedOut;
        var date = DateTime.Now.AddDays(-(daysAgo ?? 0));
        info.dateOfLastFeedBackOption = daysAgo.HasValue ? $"{date.Year}-{date.Month}-{date.Day}" : "";
        var prompter = Scene.Build("RateUs", g => Scene.Add<UserRatingPrompter>(g, p =>
        {
            Scene.Wire(p);
            p.rateUsStartPanel.SetActive(false);
            p.FeedBackURL = "https://feedback.test";
        })).GetComponent<UserRatingPrompter>();
        Engine.Step();
        prompter.CheckForRateUsPrompt();
        return prompter;
    }

    /// <summary>
    /// Round 10 with no choices prompts, but round 11 does not. An opted-in player is not prompted
    /// at round 10. An opted-out player is prompted at round 20 but not at 11, and at round 3 when
    /// the last choice was 14 days ago. Thirteen days without opting out gives no prompt at round
    /// 3.
    /// </summary>
    [Theory]
    [InlineData(10, false, false, null, true)]
    [InlineData(11, false, false, null, false)]
    [InlineData(10, true, false, null, false)]
    [InlineData(11, false, true, null, false)]
    [InlineData(20, false, true, null, true)]
    [InlineData(3, false, true, 14, true)]
    [InlineData(3, false, false, 13, false)]
    public void RatePromptFollowsRoundsDaysAndChoices(int round, bool optedIn, bool optedOut, int? daysAgo, bool prompted)
    {
        Assert.Equal(prompted, Prompter(round, optedIn, optedOut, daysAgo).rateUsStartPanel.activeSelf);
    }

    [Fact]
    public void ReviewAndFeedbackChoicesAreSaved()
    {
        var prompter = Prompter(0);
        var info = LocalGame.playerManager.playerInfo;
        // LeaveReview records the opt-in on the player info. Together the two calls open the store
        // page and then the configured feedback address, in that order, and the days since the
        // last choice reset to 0.
        prompter.LeaveReview();
        Assert.True(info.hasOptedToReview);
        prompter.LeaveFeedBack();
        Assert.Equal(new[] { "market://details?id=com.branotia.zombieslots", "https://feedback.test" }, Engine.OpenedURLs);
        Assert.Equal(0, prompter.daysSinceLastFeedBackOption);
    }

    [Fact]
    public void ASecondDeclinePastTheThresholdOptsOut()
    {
        var prompter = Prompter(0);
        var info = LocalGame.playerManager.playerInfo;
        // A first decline with no earlier date only records today's date, mirrored into the player
        // info. It does not opt out.
        prompter.DeclineFeedback();
        Assert.False(prompter.hasOptedOutOfFeedback);
        Assert.Equal(0, prompter.daysSinceLastFeedBackOption);
        Assert.Equal(info.dateOfLastFeedBackOption, prompter.dateOfLastFeedBackOption);

        // The date is written in the same y-M-d form that Prompter uses. A decline 15 days after
        // the last choice opts out on both the prompter and the player info.
        prompter.dateOfLastFeedBackOption = DateTime.Now.AddDays(-15).ToString("yyyy-M-d");
        prompter.DeclineFeedback();
        Assert.True(prompter.hasOptedOutOfFeedback);
        Assert.True(info.hasOptedOutOfFeedback);
    }

    [Fact]
    public void RewardAdPaysTheTierAfterTheDelayAndMovesToTheNextTier()
    {
        Boot();
        Scene.Build("EventSystem", g => Scene.Add<EventSystem>(g));
        var ads = Scene.Build("RewardAds", g => Scene.Add<_UnityRewardAds>(g, a =>
        {
            Scene.Add<AudioSource>(g);
            // Private fields are set by name: three tier buttons, a 0.5-second reward delay and a
            // fly-text object carrying a RectTransform and a Text.
            Scene.Set(a, "buttons", Enumerable.Range(0, 3).Select(i => Scene.Add<Button>(Scene.Child(g, "Tier" + i))).ToArray());
            Scene.Set(a, "rewardDelay", 0.5f);
            var fly = Scene.Child(g, "FlyText");
            Scene.Add<RectTransform>(fly);
            Scene.Add<Text>(fly);
            Scene.Set(a, "flyTextObject", fly);
        })).GetComponent<_UnityRewardAds>();
        var buttons = Scene.Get<Button[]>(ads, "buttons");
        Engine.Step();

        // Answering the dialog with button 0 declines, so no ad is shown.
        ads.RewardAdButtonClick();
        Dialog().OnAnswerButton(0);
        Engine.Step(40);
        Assert.Empty(UnityEngine.Advertisements.Advertisement.Shown);

        // A skipped ad pays nothing and leaves the first tier available.
        UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Skipped;
        ads.RewardAdButtonClick();
        Dialog().OnAnswerButton(1);
        Engine.Step(40);
        Assert.True(buttons[0].interactable);
        Assert.Equal(0, LocalGame.playerManager.playerInfo.credits);
        UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
        UnityEngine.Advertisements.Advertisement.Shown.Clear();

        // The dialog offers 100 credits for tier 0. After acceptance the ad shows within 20
        // frames, but credits arrive only after the reward delay, by 30 frames. Then tier 0 locks,
        // tier 1 opens, and the fly text reads +100 and fades to alpha 0 within 60 more frames.
        ads.RewardAdButtonClick();
        Assert.Contains("<b>100</b>", Dialog().messageText.text);
        Dialog().OnAnswerButton(1);
        Engine.Step(20);
        Assert.Single(UnityEngine.Advertisements.Advertisement.Shown);
        Assert.Equal(0, LocalGame.playerManager.playerInfo.credits);
        Engine.Step(10);
        Assert.Equal(100, LocalGame.playerManager.playerInfo.credits);
        Assert.False(buttons[0].interactable);
        Assert.True(buttons[1].interactable);
        var flyText = ads.GetComponentInChildren<Text>();
        Assert.Equal("+100", flyText.text);
        Engine.Step(60);
        Assert.Equal(0f, flyText.color.a);
    }
}
