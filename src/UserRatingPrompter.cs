using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Asks players to rate the app or send feedback once they reach the round trigger, and stores
/// their choice and the last feedback date in playerInfo.
/// </summary>
public class UserRatingPrompter : MonoBehaviour
{
    public string FeedBackURL;

    [Space(5)]
    [Header("Base Settings")]
    public string ratingURL;
    public GameObject rateUsStartPanel;
    public GameObject askForRatingPanel;
    public GameObject askForFeedbackPanel;

    [Space(5)]
    [Header("Runtime States")]
    public bool hasOptedToReview;
    public bool hasOptedOutOfFeedback;
    public string dateOfLastFeedBackOption;
    public bool promptThisRound;

    [Space(5)]
    [Header("Trigger Settings")]
    public int roundCountTrigger = 10; // Number of rounds before prompting customers for a rating/feedback
    public int feedbackThresholdDays = 14; // Number of days between feedback requests.

    /// <summary>
    /// Returns -1 when no date is stored, so the day threshold never triggers before the first
    /// choice. Whole days only: 13.9 days counts as 13.
    /// </summary>
    public int daysSinceLastFeedBackOption
    {
        get
        {
            if (string.IsNullOrEmpty(dateOfLastFeedBackOption))
            {
                return -1;
            }

            // DateTime.Parse reads the "yyyy-M-d" string written by ConstructDateString as
            // midnight local time, so a choice made at 23:00 is already one day old at 00:00.
            TimeSpan timeSince = DateTime.Now - DateTime.Parse(dateOfLastFeedBackOption);
            return (int)timeSince.TotalDays;
        }
    }

    private void Awake()
    {
        LocalGame.feedbackManager = this;
    }

    private void Start()
    {
        // Overwrites any ratingURL set in the Inspector.
        ratingURL = "market://details?id=com.branotia.zombieslots";
        // Loaded in Start rather than Awake so that LocalGame.playerManager is set before it is
        // read.
        hasOptedToReview = LocalGame.playerManager.playerInfo.hasOptedToReview;
        hasOptedOutOfFeedback = LocalGame.playerManager.playerInfo.hasOptedOutOfFeedback;
        dateOfLastFeedBackOption = LocalGame.playerManager.playerInfo.dateOfLastFeedBackOption;
    }

    /// <summary>
    /// Public function to invoke Review/Feedback if conditions met.
    /// </summary>
    public void CheckForRateUsPrompt()
    {
        if (ShouldDisplayRateUsPrompt())
        {
            PromptUser();
        }
    }

    /// <summary>
    /// Determines if the user should be presented with rate us UI or feedback ui.
    /// </summary>
    private bool ShouldDisplayRateUsPrompt()
    {
        // If they have opted to review then no need to bug them.
        if (hasOptedToReview)
        {
            return false;
        }

        // Current round count reaches the trigger, and they have not opted out of feedback
        if (!hasOptedOutOfFeedback && LocalGame.playerManager.playerInfo.currentRound == roundCountTrigger)
        {
            return true;
        }

        // The last date our customer selected feedback is equal to or greater than our threshold (days) 
        // then present him with the feedback it again.
        if (daysSinceLastFeedBackOption >= feedbackThresholdDays)
        {
            // This check is reached even after an opt-out, so an opted-out player is still
            // prompted once the day threshold passes.
            return true;
        }

        // Display feedback and review ui on every multiple of the round trigger.
        if (LocalGame.playerManager.playerInfo.currentRound > 0 && LocalGame.playerManager.playerInfo.currentRound % roundCountTrigger == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Display The Rate Us Panel
    /// </summary>
    public void PromptUser()
    {
        rateUsStartPanel.SetActive(true);
    }

    /// <summary>
    /// Called On Yes To Rating Request
    /// </summary>
    public void LeaveReview()
    {
        // Saved before the store opens, so the player is never asked again even if they leave the
        // store page without rating.
        hasOptedToReview = true;
        LocalGame.playerManager.playerInfo.hasOptedToReview = hasOptedToReview;
        LocalGame.playerManager.playerInfo.UpdatePlayerRatingSettings();

        Application.OpenURL(ratingURL);
    }

    /// <summary>
    /// Called on Confirm Feedback Button
    /// </summary>
    public void LeaveFeedBack()
    {
        // Resets the day count, so the next prompt from the day rule comes feedbackThresholdDays
        // later.
        dateOfLastFeedBackOption = ConstructDateString(DateTime.Now);
        LocalGame.playerManager.playerInfo.dateOfLastFeedBackOption = dateOfLastFeedBackOption;
        LocalGame.playerManager.playerInfo.UpdatePlayerRatingSettings();

        // Attempt To Lead User To Post 
        Application.OpenURL(FeedBackURL);
    }

    /// <summary>
    /// Decline helping us out .. Shame On You!
    /// </summary>
    public void DeclineFeedback()
    {
        // They have been asked already, and this is the second try. So 
        // we stop asking. Tough Luck.
        if (hasOptedOutOfFeedback) { return; }

        // Checks If the player has been prompted for feedback twice.
        // If this isn't the first time by one threshold then we stop asking them.
        if (daysSinceLastFeedBackOption >= feedbackThresholdDays)
        {
            // Opt the user out..
            hasOptedOutOfFeedback = true;
            LocalGame.playerManager.playerInfo.hasOptedOutOfFeedback = hasOptedOutOfFeedback;
        }

        // Update data.
        dateOfLastFeedBackOption = ConstructDateString(DateTime.Now);
        LocalGame.playerManager.playerInfo.dateOfLastFeedBackOption = dateOfLastFeedBackOption;
        LocalGame.playerManager.playerInfo.UpdatePlayerRatingSettings();
    }

    string ConstructDateString(DateTime d)
    {
        return $"{d.Year}-{d.Month}-{d.Day}";
    }
}
