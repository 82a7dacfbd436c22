/*
 * Shows an ad for the placement named in placementId, "video" by default.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertisementManager : MonoBehaviour
{
    public string placementId = "video";

    public void ShowAdd()
    {
        Advertisement.Show(placementId);
    }
}
