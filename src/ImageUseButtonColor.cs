using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors the source button's normal or disabled colour onto this image every frame.
/// </summary>
public class ImageUseButtonColor : MonoBehaviour
{
	[SerializeField] private Button sourceButton;

	private Image thisImage;

	// Start is called before the first frame update
	void Start()
    {
		thisImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
		UpdateImageColor();
    }

	private void UpdateImageColor()
	{
		// With no source button the image keeps its own colour.
		if(sourceButton != null)
		{
			if (sourceButton.interactable)
				thisImage.color = sourceButton.colors.normalColor;
			else
				thisImage.color = sourceButton.colors.disabledColor;
		}
	}
}
