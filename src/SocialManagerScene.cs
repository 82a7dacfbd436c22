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

    public override void OnEnable()
    {
        base.OnEnable();

        Debug.Log("Combu Client Version: " + CombuManager.version);

    }

    public virtual void UserLogin()
    {
        // Stored credentials take priority; the input fields are read only when either stored
        // value is empty.
        if (string.IsNullOrEmpty(LocalGame.userManager.userName) || string.IsNullOrEmpty(LocalGame.userManager.passWord))
        {
            LocalGame.userManager.userName = LoginUsername.text;
            LocalGame.userManager.passWord = LoginPassword.text;
        }

        // Empty name or password stops here, before any request or timer starts.
        if (string.IsNullOrEmpty(LocalGame.userManager.userName) || string.IsNullOrEmpty(LocalGame.userManager.passWord))
        {
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerIncomplete");
            return;
        }

        LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginLoadingPlayerData");

        CombuManager.platform.Authenticate<CombuDemoUser>(LocalGame.userManager.userName, LocalGame.userManager.passWord, OnUserLogin);

        // The wait runs for LoginTimeout seconds of frame time; any value not above zero counts as
        // timed out.
        timeoutTimer = LoginTimeout;
        StartCoroutine(WaitForUserAuthentication());
    }

    public IEnumerator WaitForUserAuthentication()
    {
        // Stops when the local user reports authenticated or the timer runs out, checked once per
        // frame.
        while (!CombuManager.localUser.authenticated && timeoutTimer > 0)
        {
            timeoutTimer -= Time.deltaTime;
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginAuthPending");
            yield return null;
        }

        // A positive timer here means authentication finished in time; resetting it to -1 marks no
        // login as pending.
        if (timeoutTimer > 0)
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
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginFail");
            // This overwrites the failure text, so only the timeout message is ever shown.
            LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_loginTimeout");
        }
    }

    public virtual void UserLogout()
    {
        // Clears the cached credentials so the next login reads them again.
        CombuManager.platform.Logout(null);
        CombuManager.localUser.userName = null;
        CombuManager.localUser.password = null;
        LocalGame.userManager.userName = null;
        LocalGame.userManager.passWord = null;
    }

    protected virtual void OnUserLogin(bool success, string error)
    {
        // Clears the pending text on every result, whether it arrives before or after the timeout.
        LoginStatusText.text = string.Empty;

        eventUserLoggedIn.Invoke(success);

        if (success)
        {
        }
        else
        {
            eventUserLoginFail.Invoke(error);
            LocalGame.userManager.userName = null;
            LocalGame.userManager.passWord = null;
            Debug.Log("Login failed: Incorrect username or password.");
        }

    }
}
