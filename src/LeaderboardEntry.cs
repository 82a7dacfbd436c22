/*
 * Holds the marker image and three text fields of one leaderboard row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    public Image topMarker;
    public Text rankField;
    public Text nameField;
    public Text scoreField;
}
