/*
 * Handles the side menu's buttons: it toggles the first child between two local positions, passes
 * a slider to the MusicScript on the MainMusic-tagged object, and shows an ad only once
 * Advertisement is initialized.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class OptionSideMenu : MonoBehaviour
{
    public void OnMenuSwitchButton()
    {
        // Unity's Vector3 equality treats near-zero as zero, so any other position, not only 380,
        // resets to zero.
        if (transform.GetChild(0).localPosition == Vector3.zero)
        {
            transform.GetChild(0).localPosition = new Vector3(380, 0, 0);
        }
        else
        {
            transform.GetChild(0).localPosition = Vector3.zero;
        }
        
    }

    public void setMusicAmount(GameObject slider)
    {
        GameObject.FindGameObjectWithTag("MainMusic").GetComponent<MusicScript>().SetMusicAmount(slider.GetComponent<Slider>());
    }

    public void ShowVid()
    {
        if (Advertisement.isInitialized)
        {
            transform.GetChild(0).GetComponent<AdvertisementManager>().ShowAdd();
        }
    }
}
