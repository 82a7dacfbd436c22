using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors this button's normal or disabled colour onto its label every frame.
/// </summary>
public class WatchRewardAdButton : MonoBehaviour
{
	[SerializeField] private Text labelText;

	private Button thisButton;
	// Start is called before the first frame update
	void Start()
    {
		thisButton = GetComponent<Button>();
	}

    // Update is called once per frame
    void Update()
    {
		UpdateTextColor();
	}

	private void UpdateTextColor()
	{
		// With no label assigned, nothing is updated.
		if(labelText != null)
		{
			if (thisButton.interactable)
				labelText.color = thisButton.colors.normalColor;
			else
				labelText.color = thisButton.colors.disabledColor;
		}
	}
}
