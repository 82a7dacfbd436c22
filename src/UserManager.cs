/*
 * Runs the account side of the game against the Combu backend. It switches between pre-login,
 * login, registration and password-reset canvases, restores saved credentials from PlayerPrefs and
 * can log in automatically. Once the local user is authenticated, it hands control to game
 * startup. Update polls every frame: when authentication is seen and the _startGameTriggered latch
 * is still clear, it runs InitiateGameStartup, which sets the latch, saves the credentials, loads
 * player data and calls StartGame. The remaining methods bind UI fields to Combu calls for account
 * edits, news, custom data, friends, leaderboards, achievements and mail; each writes its results
 * back into Text fields from its callback.
 */
#region Using Statements
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using TMPro;
using Combu;
using roundbeargames;
using ModIO;
using DG.Tweening;
#endregion

/// <summary>
/// Members used below but not declared here, such as LoginUsername, LoginPassword, LoginStatusText,
/// UserAuthenticated, eventUserLoggedIn, isNewUser, UserLogin and UserLogout, come from
/// SocialManagerScene.
/// </summary>
public class UserManager : SocialManagerScene
{
    #region Vars
    [Header("User Interfaces")]
    public GameObject FadeScreenPanel;
    /// <summary>
    /// StartGame disables this canvas, and MonitorUserPanels checks it before the nested canvases.
    /// </summary>
    public Canvas UserManagementCanvas;
    [Header("Developer Mode")]
    [SerializeField] bool developerMode = false;
    [SerializeField] string loadScene;
    /// <summary>
    /// SetAutoToggle saves its state as the text "True" or "False" under the PlayerPrefs key
    /// "UseAutoLogin", and Start reads it back.
    /// </summary>
    public Toggle AutoLoginToggle;
    /// <summary>
    /// Set to the saved username when auto-login begins. Any non-empty text here stops Update from
    /// bringing back the splash while that login is pending.
    /// </summary>
    public TextMeshProUGUI autoLoginName;
    public Button _LoginButton;
    [Header("Automatic Login")]
    public bool UseAutoLogin = true;
    [Header("GUI Elements")]
    #region Pre-Login Screen
    [Header("Pre-Login Screen")]
    public Canvas PreLoginCanvas;
    #endregion
    #region Login
    [Header("Login Screen")]
    public Canvas LoginCanvas;
    #endregion
    #region Register
    [Header("Register Screen")]
    public Canvas RegisterCanvas;

    public InputField registerUsername;
    public InputField registerPassword;
    public InputField confirmPassword;
    public InputField registerEmail;
    /// <summary>
    /// Shows each validation message and server result from UserRegister, with one message visible
    /// at a time.
    /// </summary>
    [SerializeField] Text registerStatusText;

    // for console access
    public Text RegisterStatusText{
        get{
            return registerStatusText;
        }
    }

    #endregion

    #region Player Account
    [Header("Player Account")]
    public Canvas uerManagementCanvas;
    public Canvas AccountCanvas;
    /// <summary>
    /// UpdatePlayerAccountInfo reads this form and compares the password with its confirmation
    /// after trimming both. When both are empty, the password is left unchanged and the profile
    /// fields are still saved.
    /// </summary>
    public InputField AccountUsername;
    public InputField AccountScreenname;
    public InputField AccountPassword;
    public InputField AccountPasswordConfirm;
    public Text AccountPasswordInfo;
    public InputField AccountEmail;

    #endregion
    #region Misc
    [Header("Misc Stuff")]
    public Text textNews;
    public Text textCustom;
    public InputField customKey;
    public InputField customValue;
    public Text customError;
    public Text textContacts;
    public InputField contactUsername;
    public Text contactError;
    #endregion
    #region Leaderboard
    [Header("Leaderboard Screen")]
    public string leaderboardId;
    public Text textLeaderboardScores;
    public InputField leaderboardScore;
    public Text leaderboardError;
    /// <summary>
    /// LeaderboardsScores adds one entry here for each positive score, and the height of this
    /// object's parent sets the row height. SetLeaderboardEntryContainer can swap the container at
    /// runtime.
    /// </summary>
    public GameObject leaderboardEntryContainer;
    /// <summary>
    /// Template cloned once per entry; it needs a RectTransform and a LeaderboardEntry component. A
    /// refresh destroys only active children, so an inactive template kept inside the container
    /// survives.
    /// </summary>
    public GameObject LeaderboardEntryStamp;

    #endregion
    #region Achievements
    [Header("Achievements")]
    public Text textAchievements;
    public InputField achievementId;
    public InputField achievementProgress;
    public Text achievementError;
    #endregion
    #region Mail
    [Header("Mail")]
    public Text textMail;
    public InputField mailRecipient;
    public InputField mailSubject;
    public InputField mailMessage;
    public Text mailError;
    #endregion

    /// <summary>
    /// Invoking this saves player data through OnEventSavePlayerInfo. The listener is added in
    /// Start, so any invocation before Start reaches no listener.
    /// </summary>
    [HideInInspector] public UnityEvent eventSavePlayerInfo = new UnityEvent();

    /// <summary>
    /// StartGame sets this and ListenForPlayerLoginScene clears it. It selects which flag Update
    /// tests: Combu's own authenticated state before startup, the inherited UserAuthenticated flag
    /// after.
    /// </summary>
    private bool startingEngines = false;
    public bool StartingEngines {
        get => startingEngines;
        set => startingEngines = value;
    }

    /// <summary>
    /// Read only by StartGame, and only when developerMode is on.
    /// </summary>
    private bool loadSceneLoading = false;
    public bool LoadSceneLoading
    {
        get => loadSceneLoading;
        set => loadSceneLoading = value;
    }

    [Header("Forgot Password")]
    public Canvas ResetPasswordCanvas;
    public InputField ChangePasswordUsername;
    public InputField NewPassword;
    public InputField Code;
    /// <summary>
    /// The reset flow swaps these two buttons: RequestCode hides this one and shows the change
    /// button on success, and ChangePassword swaps them back.
    /// </summary>
    public GameObject RequestCodeButton;
    public GameObject ChangePasswordButton;

    [HideInInspector] public bool isLogoutPending;

    /// <summary>
    /// Divides the viewport height into rows. With a 700-pixel viewport and the default of 7, each
    /// leaderboard row is 100 pixels tall. The Range attribute keeps the Inspector value from
    /// reaching zero.
    /// </summary>
    [Range(5, 50)] public int RowsToDisplay = 7;
    /// <summary>
    /// Score entries whose array index is below this value get the top marker and white rank text.
    /// With the default of 3, indices 0, 1 and 2 are highlighted; 0 turns highlighting off.
    /// </summary>
    [Range(0, 10)] public int topScoresToHighlight = 3;

    /// <summary>
    /// LogInGuestPlayer fills userName and passWord with the guest pair, and DoesUserExist passes
    /// emailAddress to User.Exists.
    /// </summary>
    public string userName, passWord, emailAddress;

    /// <summary>
    /// Latch that lets Update start the game only once per login cycle; ListenForPlayerLoginScene
    /// clears it.
    /// </summary>
    bool _startGameTriggered = false;

    #endregion

    #region Unity Overrides

    /// <summary>
    /// Registration happens in Awake, so LocalGame.userManager is set before any Start method in
    /// the scene runs.
    /// </summary>
    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {        
        LocalGame.userManager = this;
        // Keeps the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    //-------------------------------------
    private void Start()
    {

        // The listeners go in before auto-login starts below, so the first login and save events
        // are not missed.
        eventUserLoggedIn.AddListener(OnEventUserLoggedIn);
        eventSavePlayerInfo.AddListener(OnEventSavePlayerInfo);

        // Keeps this object alive across scene loads, so the static reference in LocalGame stays
        // valid.
        DontDestroyOnLoad(gameObject);

        // Restores the credentials that InitiateGameStartup saved. Missing keys come back as empty
        // strings, which blocks auto-login.
        LoginUsername.text = PlayerPrefs.GetString("PlayerName");
        LoginPassword.text = PlayerPrefs.GetString("PlayerAuth");

        // A missing key gives an empty string, which becomes "false" so bool.Parse always gets
        // valid input. The "True" or "False" that SetAutoToggle writes parses because bool.Parse
        // ignores case.
        string usingAutologin = PlayerPrefs.GetString("UseAutoLogin") != string.Empty ? PlayerPrefs.GetString("UseAutoLogin") : "false";
        
        AutoLoginToggle.isOn = bool.Parse(usingAutologin);

        // Starts the auto-login check as a coroutine, which resumes on the next frame.
        StartCoroutine(ListenForPlayerLoginScene());
    }

    public void SetLeaderboardEntryContainer(GameObject containerObject)
    {
        leaderboardEntryContainer = containerObject;
    }

    //-------------------------------------
    public override void OnEnable()
    {
        base.OnEnable();
    }

    private void Update()
    {
        // Before startup, Combu's own authentication state starts the game; once startingEngines
        // is true, the inherited UserAuthenticated flag is tested instead. Either way, only a
        // frame with the latch still clear does anything.
        if ((Combu.CombuManager.localUser.authenticated && !startingEngines) || 
            (UserAuthenticated && startingEngines)) 
        {
            if(!_startGameTriggered)
            {               
               InitiateGameStartup();
               // Returning here skips the splash check on the frame that startup begins.
               return;
            }
        }

        // The splash appears only when neither the login nor the register canvas is enabled, no
        // auto-login name is set and no one is authenticated. Because this runs every frame,
        // closing those canvases without logging in brings the splash straight back.
        if( 
            !LoginCanvas.enabled && 
            !RegisterCanvas.enabled &&
            string.IsNullOrEmpty(autoLoginName.text) &&
            !Combu.CombuManager.localUser.authenticated
        )
        {
            // show the PreLogin Panel to throw up the splash screen
            ShowPreLogin(true);
        }
    }
    #endregion

    #region Event Callbacks
    /// <summary>
    /// Copies the inherited login event into UserAuthenticated, which Update reads once
    /// startingEngines is set.
    /// </summary>
    private void OnEventUserLoggedIn(bool value)
    {
        UserAuthenticated = value;
    }

    void OnEventSavePlayerInfo()
    {
        LocalGame.playerManager.playerInfo.SavePlayerData();
    }
    #endregion

    #region User Management

    //-------------------------------------
    public IEnumerator ListenForPlayerLoginScene()
    {        
        // Clears both startup latches, so a new login can trigger InitiateGameStartup again.
        startingEngines = false;
        _startGameTriggered = false;

        yield return null;

        // Auto-login needs non-whitespace text in both restored fields and the toggle switched on;
        // otherwise the user stays on the manual screens.
        if (LoginUsername.text.Trim().Length > 0 && LoginPassword.text.Trim().Length > 0 && AutoLoginToggle.isOn)
        {
            // Filling this name also suppresses the splash in Update while the automatic login is
            // pending.
            autoLoginName.text = LoginUsername.text;
            StartCoroutine(PollAutoLogin());
        }
               
    }

    IEnumerator PollAutoLogin()
    {
        // Hides the splash at once, so it does not show while the coroutine waits for Combu.
        PreLoginCanvas.enabled = false;

        // The do-while yields at least one frame, then keeps yielding until CombuManager reports
        // it is initialised, so UserLogin is never called before that.
        do yield return null; while (!CombuManager.isInitialized);
        UserLogin();       
    }

    IEnumerator MonitorUserPanels()
    {
        while (LocalGame.userManager)
        {
            if (UserManagementCanvas.enabled)
            {
                if (ResetPasswordCanvas.enabled)
                {
                    continue;
                }
                else if (RegisterCanvas.enabled)
                {
                    continue;
                }
                else if (LoginCanvas.enabled)
                {
                }
            }
        }
        return null;
    }


    /// <summary>
    /// This method starts the game when the User has been logged in.
    /// </summary>
    void InitiateGameStartup()
    {
        // The latch is set first, so Update cannot call this again on a later frame even if a
        // later step throws.
        _startGameTriggered = true;

        Debug.LogFormat("Logged in as '{0}'.", Combu.CombuManager.localUser.userName);

        // don't bother storing a guest account.
        if (Combu.CombuManager.localUser.userName.ToLower() != "guest")
        {
            // Saves what was typed into the login fields rather than anything read back from
            // Combu, so the next auto-login replays the same input.
            Debug.LogFormat("-- Storing username and password for future use.", Combu.CombuManager.localUser.userName);
            PlayerPrefs.SetString("PlayerName", LoginUsername.text);
            PlayerPrefs.SetString("PlayerAuth", LoginPassword.text);
        }

        // Loads player data before StartGame moves on to the character data, the inventory and the
        // menu cars.
        LocalGame.playerManager.playerInfo.LoadPlayerData();

        StartGame();
    }

    /// <summary>
    /// Coroutine that shows a localized yes/no dialog and checks it every frame. QuestionResponse
    /// stays negative until the user answers, and 1 means confirm.
    /// </summary>
    public IEnumerator LogOutPlayer()
    {
        MessageDialog dialog = MessageDialogManager.Instance.NewMessageDialog(
            LocalizationManager.Instance.GetLocalizedText("attention", true, false, true).ToUpper(),
            LocalizationManager.Instance.GetLocalizedText("msg_logoutMobile", true, false, true),
            MessageDialog.DialogTypes.Question,
            string.Empty);
        
        Debug.Log("User initiated logout - waiting for response.");

        while (dialog.QuestionResponse < 0) yield return null;

        if (dialog.QuestionResponse == 1)
        {
            Debug.Log("Executing User logout...");
            // Confirming turns auto-login off for the next launch and quits the application
            // instead of returning to the login screen.
            PlayerPrefs.SetString("UseAutoLogin", false.ToString());
            Application.Quit();

        }
        else
        {
            Debug.Log("Logout canceled by user.");
        }
    }

    /// <summary>
    /// Asks Combu to change the signed-in user's password. On failure it shows an error dialog with
    /// the backend's message and logs it.
    /// </summary>
    public bool ChangeUserPassword(string newPassword)
    {
        bool retVal = false;

        Combu.CombuManager.localUser.ChangePassword(newPassword, (success, error) => {
            if (success)
            {
                retVal = true;
                Debug.Log("Password for '" + Combu.CombuManager.localUser.userName + "' has been changed.");               
            }
            else
            {
                retVal = false;
                MessageDialogManager.Instance.NewMessageDialog("ERROR!", "The password for your account could not be updated!\n\nDETAILS: " + error,
                 MessageDialog.DialogTypes.Info, string.Empty);
                Debug.LogError("COULD NOT CHANGE USER PASSWORD! :: " + error);
               
            }
           
        });

        return retVal;

    }

    /// <summary>
    /// Mismatched trimmed passwords stop the whole update, so "abc" with "abd" saves nothing. A
    /// non-empty matching pair changes the password and then saves the profile fields too.
    /// </summary>
    public void UpdatePlayerAccountInfo()
    {
        
        if(!string.IsNullOrEmpty(LocalGame.userManager.AccountPassword.text.Trim()) && 
            LocalGame.userManager.AccountPassword.text.Trim() == LocalGame.userManager.AccountPasswordConfirm.text.Trim())
        {
            string newPass = LocalGame.userManager.AccountPassword.text.Trim();

            // The password change and the profile update below are sent one after the other, and
            // neither waits for the other's callback.
            Combu.CombuManager.localUser.ChangePassword(newPass, (success, error) => {
                if (success)
                {
                    Debug.Log("Password for '" + Combu.CombuManager.localUser.userName + "' has been changed.");
                }
                else
                {
                    MessageDialogManager.Instance.NewMessageDialog("ERROR!", "The password for your account could not be updated!\n\nDETAILS: " + error,
                    MessageDialog.DialogTypes.Info, string.Empty);
                    Debug.LogError("COULD NOT CHANGE USER PASSWORD! :: " + error);
                }
            });

        }else if (LocalGame.userManager.AccountPassword.text.Trim() != LocalGame.userManager.AccountPasswordConfirm.text.Trim())
        {
            MessageDialogManager.Instance.NewMessageDialog("Notice!", "The passwords do not match, please try again.", 
                    MessageDialog.DialogTypes.Info, string.Empty);
            Debug.Log("Passwords for '" + Combu.CombuManager.localUser.userName + "' do not match, aborting account update.");
            return;
        }

        Combu.CombuManager.localUser.userName = LocalGame.userManager.AccountUsername.text;
        // The screen name is stored in customData under the key "screenName", not in a dedicated
        // field.
        Combu.CombuManager.localUser.customData["screenName"] = LocalGame.userManager.AccountScreenname.text;
        Combu.CombuManager.localUser.email = LocalGame.userManager.AccountEmail.text;

        Combu.CombuManager.localUser.Update((success, error) => {
            if (success)
            {
                MessageDialogManager.Instance.NewMessageDialog("SUCCESS!", string.Format("Account '{0}' has been updated.", Combu.CombuManager.localUser.userName),
                    MessageDialog.DialogTypes.Info, string.Empty);
                Debug.LogFormat("Account '{0}' has been updated.", Combu.CombuManager.localUser.userName);
            }
            else
            {
                MessageDialogManager.Instance.NewMessageDialog("ERROR!", "There was an issue with updating your account.\n\nDETAILS: " + error,
                    MessageDialog.DialogTypes.Info, string.Empty);
                Debug.LogError("Could not update the Player account! :: " + error);
            }
        });

        // Logged right away; the result arrives later through the Update callback.
        Debug.Log("Waiting for account update response...");

    }

    /// <summary>
    /// Opens the reset canvas with the login username already filled in. While it is enabled,
    /// ShowUserLogin refuses to switch screens.
    /// </summary>
    public void OnResetPasswordButtonDown()
    {
        ResetPasswordCanvas.enabled = true;
        ChangePasswordUsername.text = LoginUsername.text;
    }

    public bool DoesUserExist(string userName, string passWord)
    {
        bool retVal = false;

        Combu.User.Exists(userName, emailAddress, (bool userExists, string err) => {

            if (userExists)
            {
                // yep our checks out, lets move forward
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            if (!string.IsNullOrEmpty(err))
            {
                Debug.Log("ERROR 'DoesUserExist' : " + err);
            }

        });

        return retVal;

    }

    /// <summary>
    /// Wired to the toggle; writes "True" or "False" as text for Start to parse on the next launch.
    /// </summary>
    public void SetAutoToggle()
    {
        PlayerPrefs.SetString("UseAutoLogin", AutoLoginToggle.isOn.ToString());

    }

    /// <summary>
    /// Marks startup as under way, which switches Update to the UserAuthenticated check. It then
    /// hides the account UI, loads the character into the inventory and has the main menu create
    /// and spawn cars.
    /// </summary>
    public void StartGame()
    {
        StartingEngines = true;

        if (developerMode && !loadSceneLoading)
        {
            PreLoginCanvas.enabled = false;
            UserManagementCanvas.enabled = false;
        }else
        {
            UserManagementCanvas.enabled = false;
        }

        LocalGame.playerManager.playerCharacter.LoadCharacterData();
        CharacterInventory.instance.Initialize(LocalGame.playerManager.playerCharacter);

        HR_MainMenuHandler.Instance.CreateCars();

        HR_MainMenuHandler.Instance.SpawnCar();
               
    }

    /// <summary>
    /// Passing true shows the splash and hides the login canvas. Passing false first calls
    /// UserLogout and then shows the login canvas instead.
    /// </summary>
    public void ShowPreLogin(bool value)
    {

        if (!value)
        {
            UserLogout();
        }

        LoginCanvas.enabled = !value;
        PreLoginCanvas.enabled = value;        

    }

    /// <summary>
    /// Switches the users from New User to Returning User
    /// </summary>
    public void ShowUserLogin()
    {
        // Leaves the screens as they are while a password reset is open.
        if (ChangingPassword())
        {
            return;
        }

        PreLoginCanvas.enabled = false;
        RegisterCanvas.enabled = false;
        LoginCanvas.enabled = true;
    }

    public void ShowUserRegistration()
    {
        LoginCanvas.enabled = false;
        PreLoginCanvas.enabled = false;
        RegisterCanvas.enabled = true;
    }

    /// <summary>
    /// First reset step: asks Combu to start a password reset for the typed username. On success
    /// the form swaps the username field for the code and new-password fields. An empty username
    /// does nothing.
    /// </summary>
    public void RequestCode()
    {
        if (string.IsNullOrEmpty(ChangePasswordUsername.text))
        {
            return;
        }

       
        Combu.User.ResetPassword(ChangePasswordUsername.text, (success, text) => {
            if (success)
            {
                NewPassword.gameObject.SetActive(true);
                NewPassword.interactable = true;
                ChangePasswordUsername.gameObject.SetActive(false);
                Code.gameObject.SetActive(true);

                RequestCodeButton.SetActive(false);
                ChangePasswordButton.SetActive(true);
            }
            else
            {
                MessageDialogManager.Instance.NewMessageDialog("Attention", text, MessageDialog.DialogTypes.Alert, string.Empty);
            }
        });
    }

    /// <summary>
    /// Second reset step: sends the username, code and new password. On success it puts the reset
    /// form back in its first-step layout, returns to the login canvas and fills the login password
    /// with the new one.
    /// </summary>
    public void ChangePassword()
    {   // on success, move back to login, and populate automatically...
        
        Combu.User.ChangePassword(0, ChangePasswordUsername.text, Code.text, NewPassword.text, (success, text) => {
            if (success)
            {
                LoginCanvas.enabled = true;
                ResetPasswordCanvas.enabled = false;
                NewPassword.gameObject.SetActive(false);
                ChangePasswordUsername.gameObject.SetActive(true);
                Code.gameObject.SetActive(false);                

                RequestCodeButton.SetActive(true);
                ChangePasswordButton.SetActive(false);

                LoginStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_passwordResetComplete", true, false, true);

                // set the password string before moving forward
                LoginPassword.text = NewPassword.text;

                Debug.Log("Password successfully reset.");
            }
            else
            {
                MessageDialogManager.Instance.NewMessageDialog("Attention", text, MessageDialog.DialogTypes.Alert, string.Empty);
            }
        });
        
    }

    public bool ChangingPassword()
    {
        if (ResetPasswordCanvas.enabled) return true;

        return false;
    }


    /// <summary>
    /// Checks the form locally before any network call. If a field is empty, it reports the first
    /// gap in the order username, then password or confirmation, then email; if the passwords
    /// differ, it reports that. Only after these checks is the new user saved with Update.
    /// </summary>
    public void UserRegister()
    {
        Combu.User user = new Combu.User();

        if (string.IsNullOrEmpty(registerUsername.text) || string.IsNullOrEmpty(registerPassword.text) ||
            string.IsNullOrEmpty(confirmPassword.text) || string.IsNullOrEmpty(registerEmail.text))
        {
            if (string.IsNullOrEmpty(registerUsername.text))
            { 
                registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerNoUser", true, false, true);
            }
            else if (string.IsNullOrEmpty(registerPassword.text) || string.IsNullOrEmpty(confirmPassword.text))
            {
                registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerNoPass", true, false, true);

            }
            else if(string.IsNullOrEmpty(registerEmail.text))
            {
                registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerBadEmail", true, false, true);
            }
            return;
        } 
        if (registerPassword.text != confirmPassword.text)
        {
            registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_userBadPass", true, false, true);
            return;
        }

        user.userName = registerUsername.text;
        user.password = registerPassword.text;
        user.email = registerEmail.text;

        Debug.Log("Attempting to create new account...");
        
        registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerCreatingAccount", true, false, true);
        

        // On success the login fields are filled with the new credentials, the login canvas is
        // shown and isNewUser is set. The email and confirmation fields keep their text.
        user.Update((success, error) => {

            registerStatusText.text = string.Empty;

            if (success)
            {
                registerUsername.text = string.Empty;
                registerPassword.text = string.Empty;                

                registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerAccountCreated", true, false, true);

                LoginUsername.text = user.userName;
                LoginPassword.text = user.password;

                LoginCanvas.enabled = true;
                RegisterCanvas.enabled = false;

                isNewUser = true;

                Debug.Log("Account '" + user.userName + "' created successfully.");

            }
            else
            {
                Debug.Log("Registration failed: " + error);
                registerStatusText.text = LocalizationManager.Instance.GetLocalizedText("hint_registerFail", true, false, true) + "\n\r" + error;
            }
        });



    }

    /// <summary>
    /// Puts the guest pair into the shared credential fields and then calls UserLogin.
    /// </summary>
    public void LogInGuestPlayer()
    {
        userName = "Guest";
        passWord = "guest";

        UserLogin();
    }

    /// <summary>
    /// An empty username counts as a guest, as does "guest" in any casing. LeaderboardsPost uses
    /// this check to skip posting.
    /// </summary>
    public bool PlayerIsGuest()
    {
        if(Combu.CombuManager.localUser.userName == string.Empty || Combu.CombuManager.localUser.userName.ToLower() == "guest")
        {
            return true;
        }

        return false;
    }

    #endregion

    #region News

    //-------------------------------------
    public void NewsLoad()
    {
        textNews.text = "Loading...";
        // Builds a single text block: each item shows its subject, its date as day, full month and
        // year, and its message, with a blank line between items.
        Combu.News.Load(1, 3, (news, count, pagesCount, error) => {
            if(news.Length == 0) {
                textNews.text = "List is empty";
            } else {
                textNews.text = string.Empty;
                for(int i=0;i<news.Length;i++) {
                    if(i > 0) {
                        textNews.text += "\n\n";
                    }
                    textNews.text += string.Format("{0} - {1}\n{2}", news[i].subject, news[i].date.ToString("d MMMM yyyy"), news[i].message);
                }
            }
        });
    }
    #endregion

    #region Custom Data

    //-------------------------------------
    public void CustomDataLoad()
    {
        customError.text = string.Empty;
        // The cast needs the local user to be a CombuDemoUser; any other type throws
        // InvalidCastException.
        var user = (CombuDemoUser)Combu.CombuManager.localUser;
        textCustom.text = string.Empty;
        foreach(string key in Combu.CombuManager.localUser.customData.Keys) {
            if(textCustom.text != string.Empty) {
                textCustom.text += "\n";
            }
            textCustom.text += string.Format("{0}: {1}", key, user.customData[key]);
        }
    }

    //-------------------------------------
    public void CustomDataPost()
    {
        if(string.IsNullOrEmpty(customKey.text)) {
            customError.text = "Enter the data key";
        } else {
            textCustom.text = "Loading...";
            var user = (CombuDemoUser)Combu.CombuManager.localUser;
            // Writes the key into the local dictionary first, then saves the whole user. On
            // success, CustomDataLoad redraws the list from that local dictionary.
            user.customData[customKey.text] = customValue.text;
            user.Update((success, error) => {
                if(success) {
                    CustomDataLoad();
                    customKey.text = string.Empty;
                    customValue.text = string.Empty;
                    customError.text = "Data was registered";
                } else {
                    customError.text = "Failed: " + error;
                }
            });
        }
    }
    #endregion

    #region Contacts

    //-------------------------------------
    public void UserFriends()
    {
        textContacts.text = "Loading...";
        // The callback lists the local user's friends array one username per line, or "List is
        // empty" when the array has no entries.
        CombuManager.localUser.LoadFriends(eContactType.Friend, (success) => {
            if(CombuManager.localUser.friends.Length == 0) {
                textContacts.text = "List is empty";
            } else {
                textContacts.text = string.Empty;
                for(int i=0;i<CombuManager.localUser.friends.Length;i++) {
                    if(i > 0) {
                        textContacts.text += "\n";
                    }
                    textContacts.text += CombuManager.localUser.friends[i].userName;
                }
            }
        });
    }

    //-------------------------------------
    public void UserFriendsAdd()
    {
        string username = contactUsername.text.Trim();
        if(string.IsNullOrEmpty(username)) {
            contactError.text = "Digit the username";
        } else {
            // The previous list text comes back when the call returns, and on success UserFriends
            // reloads it.
            string oldText = textContacts.text;
            textContacts.text = "Loading...";
            contactError.text = string.Empty;
            CombuManager.localUser.AddContact(username, eContactType.Friend, (success, error) => {
                textContacts.text = oldText;
                if(success) {
                    UserFriends();
                } else {
                    contactError.text = error;
                }
            });
        }
    }

    //-------------------------------------
    public void UserFriendsRemove()
    {
        string username = contactUsername.text.Trim();
        if(string.IsNullOrEmpty(username)) {
            contactError.text = "Digit the username";
        } else {
            // Same flow as UserFriendsAdd: restore the old list text, then reload it on success or
            // show the error.
            string oldText = textContacts.text;
            textContacts.text = "Loading...";
            contactError.text = string.Empty;
            CombuManager.localUser.RemoveContact(username, (success, error) => {
                textContacts.text = oldText;
                if(success) {
                    UserFriends();
                } else {
                    contactError.text = error;
                }
            });
        }
    }
    #endregion

    #region Leaderboards
    //-------------------------------------
    public void LeaderboardsScores()
    {        
        Debug.LogFormat("Loading scores for Leaderboard {0}", leaderboardId);

        CombuManager.platform.LoadScores(
            leaderboardId, 1, 100,
            (scores) => {

                
                // An empty result leaves the current entries on screen.
                if (scores.Length > 0)
                {
                    // dump old scores first
                    foreach (Transform T in leaderboardEntryContainer.transform)
                    {
                        if (T.gameObject.activeSelf)
                        {
                            Destroy(T.gameObject);
                        }
                    }
                    for (int i = 0; i < scores.Length; i++)
                    {
                        var _score = (Score)scores[i];

                        // Scores of zero or below are skipped, but the index i still counts them,
                        // so a skipped score can use up a highlight slot.
                        if (_score.value > 0)
                        {
                            GameObject board = Instantiate(LeaderboardEntryStamp);
                            // Setting parent keeps the world transform, so the scale is then reset
                            // to one so the parent canvas does not shrink or stretch the entry.
                            board.transform.parent = leaderboardEntryContainer.transform;
                            board.GetComponent<RectTransform>().localScale = Vector3.one;

                            // Row height is the viewport height divided by RowsToDisplay; a
                            // 560-pixel viewport with 7 rows gives 80-pixel entries.
                            var sizeIn = leaderboardEntryContainer.transform.parent.GetComponent<RectTransform>().rect.height / RowsToDisplay;

                            var rectTransform = board.GetComponent<RectTransform>();
                            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, sizeIn);

                            LeaderboardEntry lbe = board.GetComponent<LeaderboardEntry>();

                            if (i < topScoresToHighlight)
                            {
                                lbe.topMarker.enabled = true;
                                lbe.rankField.color = Color.white;
                            }

                            // The format groups digits with the current culture's separator, so
                            // 1234567 prints as 1,234,567 in English cultures; the final 0 makes
                            // zero print as "0".
                            lbe.rankField.text = _score.rank.ToString("###,###,##0");
                            lbe.nameField.text = _score.user.userName;
                            lbe.scoreField.text = _score.value.ToString("###,###,###,###,###,##0");
                            // Activated last, because a clone of an inactive template starts
                            // inactive.
                            board.SetActive(true);
                        }
                    }                    

                }
            });
    }

    //-------------------------------------
    public void LeaderboardsPost()
    {
        if (PlayerIsGuest()) return;
        
        // The score is reported as the text form of its int value.
        int thisScore = (int)LocalGame.playerScore;
        
        // The score is reported with the player's screen name, not the login name.
        string username = LocalGame.playerManager.playerInfo.screenName;

        CombuManager.platform.ReportScore(
            thisScore.ToString(), leaderboardId, username, (success) =>
            {
                if (success)
                {
                    Debug.LogFormat(
                        "Registered a score of {0} for player {1}", thisScore.ToString("###,###,###,###,###,##0"), username);
                }
                else
                {
                    Debug.Log("Failed to register the score");
                }

            });
    }
    #endregion

    #region Achievements

    //-------------------------------------
    public void AchievementsLoad()
    {
        achievementError.text = string.Empty;
        textAchievements.text = "Loading...";
        CombuManager.platform.LoadAchievements((achievements) => {
            textAchievements.text = string.Empty;
            for(int i=0;i<achievements.Length;i++) {
                if(i > 0) {
                    textAchievements.text += "\n";
                }
                var achievement = (Achievement)achievements[i];
                textAchievements.text += "[" + achievement.id + "] " + achievement.title + ": ";
                if(achievement.completed) {
                    textAchievements.text += "Completed";
                } else {
                    // percentCompleted is a fraction shown as a whole percent: 0.456 becomes 45.6,
                    // which rounds to 46%.
                    textAchievements.text += Mathf.RoundToInt((float)achievement.percentCompleted*100f) + "%";
                }
                textAchievements.text += " (completed " + achievement.finished + " times)";
            }
        });
    }

    //-------------------------------------
    public void AchievementsPost()
    {
        var progress = 0;
        // Text that does not parse becomes 0 and gets the same rejection as zero or a negative
        // number, so only positive integers reach ReportProgress.
        if(!int.TryParse(achievementProgress.text, out progress)) {
            progress = 0;
        }
        if(progress <= 0) {
            achievementError.text = "Progress must be a number greater than 0";
        } else {
            achievementError.text = "Loading...";
            CombuManager.platform.ReportProgress(
                achievementId.text, progress, (success) => {
                    if(success) {
                        // On success the achievements list is reloaded and the form is cleared.
                        AchievementsLoad();
                        achievementId.text = string.Empty;
                        achievementProgress.text = string.Empty;
                        achievementError.text = "Progress registered";
                    } else {
                        achievementError.text = "Failed to register the progress";
                    }
                });
        }
    }
    #endregion

    #region Mail

    //-------------------------------------
    public void MessagesLoad()
    {
        mailError.text = string.Empty;
        textMail.text = "Loading...";
        // Loads received messages and formats each one as id, sender, date, subject and body, with
        // a blank line between messages.
        Combu.Mail.Load(eMailList.Received, 1, 3, (messages, count, pagesCount, error) => {
            if(messages.Length == 0) {
                textMail.text = "List is empty";
            } else {
                textMail.text = string.Empty;
                for(int i=0;i<messages.Length;i++) {
                    if(i > 0) {
                        textMail.text += "\n\n";
                    }
                    // Rich-text color tags set the colour of the id, sender, date and subject; the
                    // date prints as day, short month and year.
                    textMail.text += string.Format("<color=#EB96F2>id:{0}</color> <color=#6DD67D>{1}</color> <color=#B1B5B2>[{2}]</color> <color=#83E8FC>{3}</color> {4}",
                        messages[i].id,
                        messages[i].fromUser.userName,
                        messages[i].sendDate.ToString("d MMM yyyy"),
                        messages[i].subject,
                        messages[i].message
                    );
                }
            }
        });
    }

    //-------------------------------------
    public void MessagesPost()
    {
        // Sends only when recipient, subject and message all contain text.
        if(string.IsNullOrEmpty(mailRecipient.text) || string.IsNullOrEmpty(mailSubject.text) || string.IsNullOrEmpty(mailMessage.text)) {
            mailError.text = "Enter To, Subject and Message";
        } else {
            mailError.text = "Loading...";
            // The recipient text is split on commas exactly as typed, with no trimming, so "a,b"
            // becomes two names.
            Combu.Mail.Send(
                mailRecipient.text.Split(','),
                mailSubject.text,
                mailMessage.text,
                false,
                (success, error) => {
                    // Fields are cleared only after a successful send, so a failed message can be
                    // sent again without retyping it.
                    if(success) {
                        mailError.text = "Message has been sent";
                        mailRecipient.text = string.Empty;
                        mailSubject.text = string.Empty;
                        mailMessage.text = string.Empty;
                    } else {
                        mailError.text = "Send failed: " + error;
                    }
                }
            );
        }
    }
    #endregion
}
