/*
 * Drives the account screens of the user manager and checks what each action leaves behind: login,
 * auto-login, guest login, registration, password reset, account update, logout, news, custom
 * data, friends, leaderboards, achievements and mail. Each test builds a scene with Boot, or with
 * Scene.BuildBoot for the auto-login case, then types into the manager's text fields and calls its
 * button handlers directly. Results are read from status texts, PlayerPrefs,
 * CombuManager.localUser, LocalGame and the dialog that Dialog() returns. Engine.Step runs further
 * frames wherever a coroutine or timed step must finish before the check.
 */
using System;
using System.Linq;
using Combu;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    [Fact]
    public void LoginWithTypedCredentialsStartsTheGame()
    {
        var boot = Boot("alice");
        Login(boot.userManager, "alice");

        Assert.True(CombuManager.localUser.authenticated);
        Assert.Equal("alice", PlayerPrefs.GetString("PlayerName"));
        // No password is passed to Login, so the stored password is expected to be alice-pw.
        Assert.Equal("alice-pw", PlayerPrefs.GetString("PlayerAuth"));
        Assert.Equal("alice", LocalGame.playerManager.playerInfo.screenName);
        Assert.False(boot.userManager.UserManagementCanvas.enabled);
        var cars = HR_MainMenuHandler.Instance.createdCars;
        // Five cars are expected: only the first is active, and that same object is the local
        // player.
        Assert.Equal(5, cars.Length);
        Assert.Equal(new[] { true, false, false, false, false }, cars.Select(c => c.activeSelf));
        Assert.Same(cars[0], LocalGame.localPlayer.gameObject);
    }

    [Fact]
    public void LoginRejectsEmptyFieldsAndShowsAWrongPasswordAtOnce()
    {
        var um = Boot("alice").userManager;
        // An empty password is rejected before any request, with the incomplete-registration hint.
        Login(um, "alice", "");
        Assert.Equal(Text("hint_registerIncomplete"), um.LoginStatusText.text);

        // With LoginTimeout set to 1, stepping 60 frames after the failure checks that no later
        // timeout replaces the fail hint and that no player appears.
        um.LoginTimeout = 1;
        Login(um, "alice", "wrong");
        Assert.False(CombuManager.localUser.authenticated);
        Assert.Equal(Text("hint_loginFail"), um.LoginStatusText.text);
        Engine.Step(60);
        Assert.Equal(Text("hint_loginFail"), um.LoginStatusText.text);
        Assert.False(um.UserAuthenticated);
        // Assert.False relies on Object's bool conversion, which is false for null or destroyed
        // objects.
        Assert.False(LocalGame.localPlayer);
    }

    [Fact]
    public void AfterAFailedLoginTheNextPressSendsTheTypedPassword()
    {
        var um = Boot("alice").userManager;
        // The second press succeeds only if the password field is read again, not the one sent
        // with the failed attempt.
        Login(um, "alice", "wrong");
        Login(um, "alice");
        Assert.True(CombuManager.localUser.authenticated);
        Assert.Same(HR_MainMenuHandler.Instance.createdCars[0], LocalGame.localPlayer.gameObject);
    }

    [Fact]
    public void StoredCredentialsWithTheToggleOnLogInByThemselves()
    {
        // The account and all three prefs are set before the scene is built, so the boot itself
        // has to log in; no button is pressed.
        CombuManager.SeedAccount("alice", "secret");
        PlayerPrefs.SetString("PlayerName", "alice");
        PlayerPrefs.SetString("PlayerAuth", "secret");
        PlayerPrefs.SetString("UseAutoLogin", "True");
        var um = Scene.BuildBoot().userManager;
        // Five frames give the auto-login time to finish.
        Engine.Step(5);

        Assert.Equal("alice", CombuManager.localUser.userName);
        Assert.True(CombuManager.localUser.authenticated);
        Assert.Equal("alice", um.autoLoginName.text);

        // SetAutoToggle writes the toggle's state back to UseAutoLogin as the text False.
        um.AutoLoginToggle.isOn = false;
        um.SetAutoToggle();
        Assert.Equal("False", PlayerPrefs.GetString("UseAutoLogin"));
    }

    [Fact]
    public void GuestLoginStoresNothing()
    {
        // The Guest account is seeded first; after logging in as guest, PlayerName must still be
        // absent.
        CombuManager.SeedAccount("Guest", "guest");
        var um = Boot().userManager;
        um.LogInGuestPlayer();
        Engine.Step(3);

        Assert.True(CombuManager.localUser.authenticated);
        Assert.True(um.PlayerIsGuest());
        Assert.False(PlayerPrefs.HasKey("PlayerName"));
        Assert.True(LocalGame.localPlayer);
    }

    [Fact]
    public void RegisterGivesAHintForEachMissingFieldThenCreatesTheAccount()
    {
        var um = Boot("taken").userManager;
        um.ShowUserRegistration();
        // Sets all four register fields, presses register and checks the hint by prefix, so text
        // after the hint does not fail the check.
        void Register(string name, string pass, string confirm, string email, string hint)
        {
            um.registerUsername.text = name; um.registerPassword.text = pass;
            um.confirmPassword.text = confirm; um.registerEmail.text = email;
            um.UserRegister();
            Assert.StartsWith(Text(hint), um.RegisterStatusText.text);
        }
        // Each case changes one field of an otherwise complete form, in the order the hints are
        // expected: name, password, confirmation, email, mismatch, taken name.
        Register("", "p", "p", "e", "hint_registerNoUser");
        Register("bob", "", "p", "e", "hint_registerNoPass");
        // An empty confirmation gives the same no-password hint as an empty password.
        Register("bob", "p", "", "e", "hint_registerNoPass");
        Register("bob", "p", "p", "", "hint_registerBadEmail");
        Register("bob", "p", "q", "e", "hint_userBadPass");
        // taken is the name passed to Boot, so this registration fails and the register canvas
        // must stay open.
        Register("taken", "p", "p", "e", "hint_registerFail");
        Assert.True(um.RegisterCanvas.enabled);

        // On success the login canvas replaces the register canvas, with the new name filled in.
        Register("bob", "p", "p", "bob@mail.test", "hint_registerAccountCreated");
        Assert.True(um.LoginCanvas.enabled);
        Assert.False(um.RegisterCanvas.enabled);
        Assert.Equal("bob", um.LoginUsername.text);
        Login(um, "bob", "p");
        Assert.True(CombuManager.localUser.authenticated);
    }

    [Fact]
    public void ForgotPasswordSetsTheNewPasswordWithTheMailedCode()
    {
        var um = Boot("alice").userManager;
        um.LoginUsername.text = "alice";
        um.OnResetPasswordButtonDown();
        um.RequestCode();
        // Requesting a code shows the code field and the change button and hides the request
        // button.
        Assert.True(um.Code.gameObject.activeSelf);
        Assert.True(um.ChangePasswordButton.activeSelf);
        Assert.False(um.RequestCodeButton.activeSelf);

        um.NewPassword.text = "fresh";
        // A wrong code raises an Alert dialog and leaves the reset canvas open.
        um.Code.text = "000000x";
        um.ChangePassword();
        Assert.Equal(MessageDialog.DialogTypes.Alert, Dialog().dialogType);
        Assert.True(um.ResetPasswordCanvas.enabled);

        // The code is the last space-separated word of the last log line that mentions the reset
        // code.
        um.Code.text = Engine.Logs.Last(l => l.Contains("reset code")).Split(' ').Last();
        um.ChangePassword();
        Assert.False(um.ResetPasswordCanvas.enabled);
        Assert.Equal(Text("hint_passwordResetComplete"), um.LoginStatusText.text);
        // Logs in with whatever text the reset left in the login password field.
        Login(um, "alice", um.LoginPassword.text);
        Assert.True(CombuManager.localUser.authenticated);
    }

    [Fact]
    public void RequestCodeForAnUnknownUserAlerts()
    {
        var um = Boot().userManager;
        um.ChangePasswordUsername.text = "nobody";
        um.RequestCode();
        Assert.Equal(MessageDialog.DialogTypes.Alert, Dialog().dialogType);
        // After the alert for an unknown user, the request button stays visible so the player can
        // try again.
        Assert.True(um.RequestCodeButton.activeSelf);
    }

    [Fact]
    public void AccountUpdateSavesScreenNameAndEmailAndChangesPasswords()
    {
        var um = Boot("alice").userManager;
        Login(um, "alice");
        um.AccountUsername.text = "alice";
        um.AccountScreenname.text = "Ace";
        um.AccountEmail.text = "ace@mail.test";
        um.AccountPassword.text = "one";
        um.AccountPasswordConfirm.text = "two";
        // The two password fields differ, so the update is expected to stop at a Notice dialog
        // before the screen name reaches customData.
        um.UpdatePlayerAccountInfo();
        Assert.Equal("Notice!", Dialog().titleText.text);
        Assert.False(CombuManager.localUser.customData.ContainsKey("screenName"));

        // With both password fields empty the update goes through; the password is then changed on
        // its own, and a fresh login as newer checks both.
        um.AccountPassword.text = um.AccountPasswordConfirm.text = "";
        um.UpdatePlayerAccountInfo();
        Assert.True(um.ChangeUserPassword("newer"));
        um.UserLogout();
        Login(um, "alice", "newer");
        Assert.Equal("ace@mail.test", CombuManager.localUser.email);
        // The screen name is read back only after the player data is loaded again.
        LocalGame.playerManager.playerInfo.LoadPlayerData();
        Assert.Equal("Ace", LocalGame.playerManager.playerInfo.screenName);
    }

    [Fact]
    public void LogoutAsksFirstAndQuitsOnYes()
    {
        var um = Boot().userManager;
        PlayerPrefs.SetString("UseAutoLogin", "True");
        um.StartCoroutine(um.LogOutPlayer());
        // Answer 0 must neither quit nor touch UseAutoLogin; answer 1 must quit and set it to
        // False.
        Dialog().OnAnswerButton(0);
        Engine.Step(2);
        Assert.False(Engine.QuitRequested);
        Assert.Equal("True", PlayerPrefs.GetString("UseAutoLogin"));

        um.StartCoroutine(um.LogOutPlayer());
        Assert.Equal(MessageDialog.DialogTypes.Question, Dialog().dialogType);
        Dialog().OnAnswerButton(1);
        Engine.Step(2);
        Assert.True(Engine.QuitRequested);
        Assert.Equal("False", PlayerPrefs.GetString("UseAutoLogin"));
    }

    [Fact]
    public void AfterLogoutTheNextLoginReadsTheTypedCredentials()
    {
        var um = Boot("alice", "bob").userManager;
        Login(um, "alice");
        // After logout the second login must use the typed name bob, not the previous user.
        um.UserLogout();
        Assert.False(CombuManager.localUser.authenticated);
        Login(um, "bob");
        Assert.Equal("bob", CombuManager.localUser.userName);
    }

    [Fact]
    public void NewsListShowsSubjectDateAndMessage()
    {
        var um = Boot().userManager;
        um.NewsLoad();
        Assert.Equal("List is empty", um.textNews.text);
        // One news item is expected as subject, a dash and the date as 5 March 2026, then the
        // message on the next line.
        CombuManager.SeedNews("Patch", "New cars", new DateTime(2026, 3, 5));
        um.NewsLoad();
        Assert.Equal("Patch - 5 March 2026\nNew cars", um.textNews.text);
    }

    [Fact]
    public void CustomDataIsListedAndPostedButNotWithoutAKey()
    {
        var um = Boot("alice").userManager;
        Login(um, "alice");
        // Posting with no key fails with a message; a successful post lists the pair and clears
        // the key field.
        um.CustomDataPost();
        Assert.Equal("Enter the data key", um.customError.text);

        um.customKey.text = "color";
        um.customValue.text = "red";
        um.CustomDataPost();
        Assert.Equal("Data was registered", um.customError.text);
        Assert.Contains("color: red", um.textCustom.text);
        Assert.Equal("", um.customKey.text);
    }

    [Fact]
    public void FriendsAreAddedListedAndRemoved()
    {
        var um = Boot("alice", "bob").userManager;
        Login(um, "alice");
        // An empty name and an unknown name each give their own error before bob is added.
        um.UserFriendsAdd();
        Assert.Equal("Digit the username", um.contactError.text);
        um.contactUsername.text = "nobody";
        um.UserFriendsAdd();
        Assert.Equal("User not found", um.contactError.text);

        um.contactUsername.text = "bob";
        um.UserFriendsAdd();
        Assert.Equal("bob", um.textContacts.text);
        // contactUsername still holds bob, so the remove acts on bob and the list goes back to
        // empty.
        um.UserFriendsRemove();
        Assert.Equal("List is empty", um.textContacts.text);
    }

    [Fact]
    public void LeaderboardTakesScoresFromPlayersOnlyAndListsThemRanked()
    {
        CombuManager.SeedAccount("Guest", "guest");
        var um = Boot("alice", "bob").userManager;
        um.topScoresToHighlight = 1;
        // Guest posts the highest score, 900, but must not appear; the players then rank alice
        // with 500 first and bob with 300 second.
        foreach (var (name, score) in new[] { ("Guest", 900), ("bob", 300), ("alice", 500) })
        {
            // A null password is passed for the players, and guest for the Guest account.
            Login(um, name, name == "Guest" ? "guest" : null);
            LocalGame.playerScore = score;
            um.LeaderboardsPost();
            um.UserLogout();
        }
        um.LeaderboardsScores();
        // One more frame lets the leaderboard rows be built before they are read.
        Engine.Step();

        var rows = um.leaderboardEntryContainer.GetComponentsInChildren<LeaderboardEntry>();
        Assert.Equal(new[] { "alice", "bob" }, rows.Select(r => r.nameField.text));
        Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.rankField.text));
        Assert.Equal("500", rows[0].scoreField.text);
        // topScoresToHighlight is 1, so only the first row's marker is on.
        Assert.Equal(new[] { true, false }, rows.Select(r => r.topMarker.enabled));
    }

    [Fact]
    public void AchievementProgressIsPostedAndListed()
    {
        CombuManager.SeedAchievement("7", "First Blood", 2);
        var um = Boot("alice").userManager;
        Login(um, "alice");
        um.achievementProgress.text = "0";
        um.AchievementsPost();
        // Both 0 and text that is not a number are rejected with the same message.
        Assert.Equal("Progress must be a number greater than 0", um.achievementError.text);
        um.achievementProgress.text = "lots";
        um.AchievementsPost();
        Assert.Equal("Progress must be a number greater than 0", um.achievementError.text);

        um.achievementId.text = "7";
        um.achievementProgress.text = "1";
        um.AchievementsPost();
        Assert.Equal("Progress registered", um.achievementError.text);
        // The achievement is seeded with 2, and a progress of 1 is expected to show 50%; a second
        // progress of 1 shows Completed with a count of 1.
        Assert.Equal("[7] First Blood: 50% (completed 0 times)", um.textAchievements.text);
        um.achievementId.text = "7";
        um.achievementProgress.text = "1";
        um.AchievementsPost();
        Assert.Equal("[7] First Blood: Completed (completed 1 times)", um.textAchievements.text);
    }

    [Fact]
    public void MailIsSentAndReadButNotWithEmptyFieldsOrUnknownRecipients()
    {
        var um = Boot("alice", "bob").userManager;
        Login(um, "alice");
        um.MessagesPost();
        // Posting with empty fields gives this error; an unknown recipient gives a message
        // starting with Send failed.
        Assert.Equal("Enter To, Subject and Message", um.mailError.text);
        um.mailRecipient.text = "ghost";
        um.mailSubject.text = "Hi";
        um.mailMessage.text = "Race?";
        um.MessagesPost();
        Assert.StartsWith("Send failed: ", um.mailError.text);

        um.mailRecipient.text = "bob";
        um.MessagesPost();
        Assert.Equal("Message has been sent", um.mailError.text);
        um.UserLogout();
        Login(um, "bob");
        um.MessagesLoad();
        // bob's mailbox shows the sender between tags, today's date as d MMM yyyy in brackets, and
        // ends with the subject and message.
        Assert.Contains(">alice<", um.textMail.text);
        Assert.Contains("[" + DateTime.Now.ToString("d MMM yyyy") + "]", um.textMail.text);
        Assert.EndsWith("Hi</color> Race?", um.textMail.text);

        // DoesUserExist is called with an empty second argument for both a known and an unknown
        // name.
        Assert.True(um.DoesUserExist("alice", ""));
        Assert.False(um.DoesUserExist("nobody", ""));
    }
}
