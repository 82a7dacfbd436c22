/*
 * A base panel whose empty OnEnable subclasses may override.
 */
using UnityEngine;

public class SocialManagerPanel : MonoBehaviour
{
    public virtual void OnEnable()
    {
    }
}
