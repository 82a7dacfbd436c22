/*
 * Finds the BGMPlayer object at Start and destroys it on KillBGM if it was found.
 */
using UnityEngine;

public class BGMWatcher : MonoBehaviour
{
    GameObject BGMObject;
    void Start()
    {
        BGMObject = GameObject.Find("BGMPlayer");
    }

    public void KillBGM()
    {
        if(BGMObject)
            Destroy(BGMObject);
    }
}
