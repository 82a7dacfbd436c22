/*
 * Logs a user in through the Combu platform, using the credentials stored in LocalGame.userManager
 * and falling back to the input fields when either is empty. UserLogin starts authentication with
 * OnUserLogin as the callback, then starts a coroutine that waits for the result and shows status
 * text. The callback and the coroutine share loginFailed and timeoutTimer, which UserLogin sets
 * before the wait begins. After a successful login, a new user's player data is saved; logout
 * clears the credentials in both Combu and the user manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Combu;
using System.Collections;
using System.Collections.Generic;
using System;
using Event;
using DG.Tweening;


public class SocialManagerScene : SocialManagerPanel
{
    public InputField LoginUsername;
    public InputField LoginPassword;
    public Text LoginStatusText;
    public int LoginTimeout = 30;
    public Events.EventUserLoginFail eventUserLoginFail = new Events.EventUserLoginFail();
    public Animator PanelMenuAnimator;
    protected Events.EventUserLoggedIn eventUserLoggedIn = new Events.EventUserLoggedIn();
    public bool UserAuthenticated = false;
    [HideInInspector]
    public bool isNewUser = false;

    float timeoutTimer = -1;
    /// <summary>
    /// Only OnUserLogin sets this, on rejection, and UserLogin resets it so an earlier rejection
    /// cannot end a new wait.
    /// </summary>
    bool loginFailed;

    public override void OnEnable()
    {
        base.OnEnable();

        Debug.Log("Combu Client Version: " + CombuManager.version);

    }

    public virtual void UserLogin()
    {
        // Stored credentials win, and the fields are read only when either stored value is empty;
        // a stored name with an empty password gets both values replaced from the fields.
        if (string.IsNullOrEmpty(LocalGame.userManager.userName) || string.IsNullOrEmpty(LocalGame.userManager.passWord))
        {
            LocalGame.userManager.userName = LoginUsername.text;
            LocalGame.userManager.passWord = LoginPassword.text;
        }

        // Both values must still be non-empty after the fallback, or no request is sent.
        if (string.IsNullOrEmpty(LocalGame.userManager.userName) || string.IsNullOrEmpty(LocalGame.userManager.passWord))
        {
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerIncomplete");
            return;
        }

        LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginLoadingPlayerData");

        loginFailed = false;
        CombuManager.platform.Authenticate<CombuDemoUser>(LocalGame.userManager.userName, LocalGame.userManager.passWord, OnUserLogin);

        // The wait runs for LoginTimeout seconds of frame time; any value not above zero counts as
        // timed out.
        timeoutTimer = LoginTimeout;
        StartCoroutine(WaitForUserAuthentication());
    }

    public IEnumerator WaitForUserAuthentication()
    {
        // Stops when the local user reports authenticated, the server rejects the login or the
        // timer runs out, checked once per frame.
        while (!CombuManager.localUser.authenticated && !loginFailed && timeoutTimer > 0)
        {
            // The wait counts down in real frame time, so 30 seconds at 60 fps is about 1800
            // passes.
            timeoutTimer -= Time.deltaTime;
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginAuthPending");
            yield return null;
        }

        // A positive timer and no rejection here mean authentication finished in time; resetting
        // it to -1 marks no login as pending.
        if (timeoutTimer > 0 && !loginFailed)
        {
            UserAuthenticated = true;
            timeoutTimer = -1;
            
            if (isNewUser)
            {
                // 保存玩家登入後，角色數據到雲端
                LocalGame.playerManager.playerInfo.SavePlayerData();
            }
        }
        else
        {
            // The fail text is set first and then replaced when there was no rejection.
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginFail");
            // Only a wait that ran out without an answer shows the timeout text.
            if (!loginFailed)
                LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginTimeout");
        }
    }

    public virtual void UserLogout()
    {
        CombuManager.platform.Logout(null);
        // Clearing both stores makes the next UserLogin read the input fields.
        CombuManager.localUser.userName = null;
        CombuManager.localUser.password = null;
        LocalGame.userManager.userName = null;
        LocalGame.userManager.passWord = null;
    }

    protected virtual void OnUserLogin(bool success, string error)
    {
        // On success the status text stays empty, because the coroutine's success branch writes
        // none; on failure the coroutine writes the fail text afterwards.
        LoginStatusText.text = string.Empty;

        // Fires for both outcomes and passes the success flag.
        eventUserLoggedIn.Invoke(success);

        if (success)
        {
        }
        else
        {
            eventUserLoginFail.Invoke(error);
            // This ends the wait, and clearing the stored credentials makes the next attempt use
            // the fields.
            loginFailed = true;
            LocalGame.userManager.userName = null;
            LocalGame.userManager.passWord = null;
            Debug.Log("Login failed: Incorrect username or password.");
        }

    }
}
