/*
 * An empty MonoBehaviour that only exists to be attached to objects.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
}
