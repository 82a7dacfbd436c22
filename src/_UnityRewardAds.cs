using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

public class _UnityRewardAds : MonoBehaviour
{
	public static string REWARDED_INSTANCE_ID = "0";

	[Header("Ad Interface")]
	[SerializeField] private GameObject watchAdsPanel;
	[SerializeField] private GameObject offerAdsPanel;

	[Header("Reward Settings")]
	[SerializeField] private Button[] buttons = new Button[3];
	[SerializeField] [Range(0, 5)] private float rewardDelay;
	[SerializeField] [Range(0.001f, 10)] private float iosRewardDelayMultiplier = 2.0f;
	[SerializeField] private int tierOneReward = 100;
	[SerializeField] private int tierTwoReward = 250;
	[SerializeField] private int tierThreeReward = 500;
	[SerializeField] private GameObject flyTextObject;

	private Text flyText;

	private int messageTime = 1;
	private int buttonIndex;
	private float journeyLength = 30f;
	private float startTime;
	private bool adRewardGranted;
	private Vector2 startMarker;
	private Vector2 endMarker;
	private bool pauseForAd = false;
	[HideInInspector]
	public string placementId = "rewardedVideo";
	private EventSystem eventSystem;

	public static _UnityRewardAds Instance;

	public GameObject WatchAdsPanel { get { return watchAdsPanel; } }
	public GameObject OfferAdsPanel { get { return offerAdsPanel; } }

	void Awake()
	{
		if (!Advertisement.isSupported)
		{
			Debug.LogError("Advertisement.isSupported - false");
			return;
		}

		if (!eventSystem)
			eventSystem = FindObjectOfType<EventSystem>();
		

		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		if (!Advertisement.isSupported)
		{
			return;
		}

		Debug.LogFormat("Unity version {0}", Application.unityVersion);

		string myGameId = null;

#if UNITY_ANDROID
		myGameId = "YOUR_ANDROID_GAME_ID";
#elif UNITY_IOS
		myGameId = "YOUR_IOS_GAME_ID";
#endif

		if (Advertisement.isSupported)
		{
			Debug.Log("Advertisement.Initialize");
			if (Application.isEditor)
				Advertisement.Initialize(myGameId, true);
			else
				Advertisement.Initialize(myGameId, false);
		}

		flyText = flyTextObject.GetComponent<Text>();

		startMarker = flyTextObject.GetComponent<RectTransform>().anchoredPosition;
		endMarker = new Vector2(flyTextObject.GetComponent<RectTransform>().anchoredPosition.x, flyTextObject.GetComponent<RectTransform>().anchoredPosition.y + journeyLength);
	}

	void Update()
	{
		UpdateFlyText();
	}

	private void UpdateFlyText()
	{
		if (adRewardGranted)
		{
			if (Time.unscaledTime <= startTime + messageTime)
			{
				float t = (Time.unscaledTime - startTime);
				flyTextObject.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startMarker, endMarker, t);

				float alpha = Mathf.Lerp(1.0f, 0.0f, t);
				flyText.color = new Color(flyText.color.r, flyText.color.g, flyText.color.b, alpha);
			}
			else
			{
				flyTextObject.GetComponent<RectTransform>().anchoredPosition = startMarker;
				flyText.color = new Color(flyText.color.r, flyText.color.g, flyText.color.b, 0.0f);
				adRewardGranted = false;
			}

		}
	}

	public void RewardAdButtonClick()
	{
		StartCoroutine(AskToWatchRewardAd());
	}

	public IEnumerator AskToWatchRewardAd()
	{
		int rewardAmount = 0;

		switch (buttonIndex)
		{
			case (0):
				rewardAmount = tierOneReward;
				break;
			case (1):
				rewardAmount = tierTwoReward;
				break;
			case (2):
				rewardAmount = tierThreeReward;
				break;
			default:
				break;
		}

		MessageDialog myMd = MessageDialogManager.Instance.NewMessageDialog("REWARD AD",
			"You are about to watch an advertisement in exhange for <b>" + rewardAmount.ToString("###,###,###,##0") + "</b> credits.",
			MessageDialog.DialogTypes.Question, string.Empty);

		myMd.MessageFontSize = 56;

		do
			yield return null;
		while (myMd.QuestionResponse < 0);

		if (myMd.QuestionResponse == 1)
			RewardedVideoAdAccepted();
	}

	IEnumerator RewardPlayerForWatchingAd(int myReward)
	{
		Debug.Log("RewardedVideoAd reward of " + myReward + " credits triggered, delaying for " + rewardDelay + " seconds.");

		float myTime = 0;

		do
		{
			if (!pauseForAd)
				myTime += Time.unscaledDeltaTime;//Don't count time while the game is paused

			yield return null;
		}
		while (myTime < rewardDelay);

		Debug.Log("Applying RewardAd myReward of " + myReward + " credits...");

		LocalGame.playerManager.AddCredits(myReward);

		buttons[buttonIndex].interactable = false;

		buttonIndex++;
		if (buttonIndex > (buttons.Length - 1))
			buttonIndex = 0;

		buttons[buttonIndex].interactable = true;

		flyText.text = "+" + myReward;

		GetComponent<AudioSource>().Play();

		flyText.color = new Color(flyText.color.r, flyText.color.g, flyText.color.b, 1);

		startTime = Time.unscaledTime;
		adRewardGranted = true;
		SetEventSystemEnabled(true);
	}

	void SetEventSystemEnabled(bool value)
	{
		print("EnableEventSystem(" + value + ")");
		eventSystem.enabled = value;
	}

	public void RewardedVideoAdAccepted()
	{
		Debug.Log("unity-script: RewardedVideoAdAccepted");
		buttons[buttonIndex].interactable = false;

		ShowOptions options = new ShowOptions();
		options.resultCallback = RewardedVideoAdShowResult;
		Advertisement.Show(placementId, options);
	}

	void RewardedVideoAdShowResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			Debug.Log("unity-script: RewardedVideoAdShowResult result - ShowResult.Finished - Applying Tier " + (buttonIndex + 1).ToString() + " reward.");

			switch (buttonIndex)
			{
				case (0):
					StartCoroutine(RewardPlayerForWatchingAd(tierOneReward));
					break;
				case (1):
					StartCoroutine(RewardPlayerForWatchingAd(tierTwoReward));
					break;
				default:
					StartCoroutine(RewardPlayerForWatchingAd(tierThreeReward));
					break;
			}

		}
		else if (result == ShowResult.Failed)
		{
			Debug.Log("unity-script: RewardedVideoAdShowResult result - ShowResult.Failed");
			buttons[buttonIndex].interactable = true;
		}
		else if (result == ShowResult.Skipped)
		{
			Debug.Log("unity-script: RewardedVideoAdShowResult result - ShowResult.Skipped");
			buttons[buttonIndex].interactable = true;
		}
		else
		{
			Debug.Log("unity-script: RewardedVideoAdShowResult result - null");
			buttons[buttonIndex].interactable = true;
		}
	}
}
