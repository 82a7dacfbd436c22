/*
 * Shows a timer on screen every frame, driven by a coroutine that Start launches. When no
 * countdown is assigned, it counts up its own elapsed seconds and shows them as minutes:seconds.
 * OnEventCombatTimePaused can pause that count. With a countdown, it reads the remaining seconds
 * and fraction each frame to set the text, gauge fill, gradient colours, text visibility and child
 * blink flags. OnEventPlayerCharacterIsDead stops the coroutine, which freezes the display at its
 * last values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class GameTimeWatcher : MonoBehaviour
{
	[Header("Timer")]
	public SimpleCountdownTimer targetTimer;
	public bool displaySecondsOnly;
	public bool displayMiliseconds;

	public bool trackTimePlayed { get; private set; }
	public float quickTimerValue { get; private set; }
	public bool watchTimer { get; private set; }
	public bool quickTimerIsPaused { get; private set; }

	[Header("Text Settings")] 
	public TextMeshProUGUI	gaugeText;
	public bool				hideTextBeforeThreshold;
	public string			timeFormat				= "{0}:{1:D2}.{2:D2}";
	[Range(0.0f, 1f)]
	public float			warningThreshold		= 0.25f;
	public bool				blinkText				= true;
	public Gradient			textGradient;
	[Space(5.0f)]
	public List<TextMeshProUGUI> otherTexts			= new List<TextMeshProUGUI>();
	public bool				gaugeTextUsesGradient	= true;

	[Header("Image Gauge Settings")]
    public UnityEngine.UI.Image	timeGauge;
	[Space(5.0f)]
	[Range(1.0f, 10.0f)]
	public float				responseSpeed			= 2.0f;
	public Gradient				gaugeGradient;
	
	private BlinkComponent[]	blinks;
	private Coroutine			watchRoutine;

	private void Start()
	{
		watchTimer = true;
		quickTimerIsPaused = false;
		
		if (!targetTimer)
		{
			// This flag is only set here; the coroutine checks targetTimer directly to choose a
			// mode.
			trackTimePlayed = true;
		}

		// Blink components are collected once, so children added later are never toggled.
		blinks = GetComponentsInChildren<BlinkComponent>();

		watchRoutine = StartCoroutine(WatchTime(0.1f));
	}

	private void OnEventCombatTimePaused(bool isPaused)
	{
		quickTimerIsPaused = isPaused;
	}

	private void OnEventPlayerCharacterIsDead()
	{
		// Stopping leaves watchTimer true, so the display simply freezes rather than resetting.
		if (watchRoutine != null)
		{
			StopCoroutine(watchRoutine);
		}
	}

	IEnumerator WatchTime(float tick)
	{
		yield return null;
		
		while (watchTimer)
		{
			if (!targetTimer)
			{
				// TimeSpan.Minutes wraps at 60, so 3725 seconds shows "2:05" because hours are not
				// displayed.
				TimeSpan time = TimeSpan.FromSeconds(quickTimerValue);

				string timeText = string.Format("{0}:{1}", time.Minutes.ToString("0"),
					time.Seconds.ToString("00"));

				if (gaugeText)
				{
					gaugeText.text = timeText;
				}

				if (!quickTimerIsPaused)
				{
					// The count advances after the text is written, so the shown value lags by one
					// frame.
					quickTimerValue += Time.deltaTime;
				}
			}
			else
			{
				float 	timeRemaining		= targetTimer.RemainingSeconds();
				float 	timeRemainingPerc = targetTimer.RemainingTimerPercent();
				
				if (gaugeText)
				{
					if (gaugeTextUsesGradient)
						gaugeText.color = textGradient.Evaluate(timeRemainingPerc);

					if (displaySecondsOnly)
					{
						gaugeText.text = ((int)timeRemaining).ToString();
					}
					else
					{
						gaugeText.text = targetTimer.RemainingTimeString(timeFormat);
					}
				}

                if (timeGauge && timeGauge.fillAmount != timeRemainingPerc)
                {
                    // Lerp closes a fraction of the gap per frame: with deltaTime 0.02 and
                    // responseSpeed 2, 4% each frame, so the fill eases toward the target.
                    timeGauge.fillAmount	= Mathf.Lerp(timeGauge.fillAmount, timeRemainingPerc, Time.deltaTime * responseSpeed);
                    timeGauge.color			= gaugeGradient.Evaluate(timeRemainingPerc);
					if (gaugeText && gaugeTextUsesGradient)
						gaugeText.color		= textGradient.Evaluate(timeRemainingPerc);
                }
				
				// hide text, conditional, below threshold
				if (gaugeText)
				{
					// With threshold 0.25, the text stays hidden while more than 25% remains.
					if (hideTextBeforeThreshold && timeRemainingPerc > warningThreshold)
					{
						gaugeText.enabled				= false;
					}
					else
					{
						gaugeText.enabled				= true;
					}
				}

				if(blinkText && blinks.Length > 0)
				{
					for(var i = 0; i < blinks.Length; ++i)
					{
						// At exactly the threshold the text is visible but not blinking, since
						// this test is strict.
						if(timeRemainingPerc < warningThreshold)
						{
							blinks[i].doBlink = true;
						}else
						{
							blinks[i].doBlink = false;
						}
					}
				}

				// tint any additional texts with the text gradient
				if (otherTexts.Count > 0)
				{
					for (int i = 0; i < otherTexts.Count; i++)
					{
						// These texts are tinted even when gaugeTextUsesGradient is false.
						otherTexts[i].color = textGradient.Evaluate(timeRemainingPerc);
					}
				}
			}

			yield return null;
		}
	}
}
