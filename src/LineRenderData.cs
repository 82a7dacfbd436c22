using System.Collections.Generic;
using UnityEngine;

public class LineRenderData : MonoBehaviour
{
    public List<Vector3> points;
    //How long the line is gonn last
    public float timeToDisplay = .3f;
    //The length the points are from the start of the river chunk
    public float lineLength = 15;
    //Is the line active?
    public bool active = false;

    /// <summary>
    /// Rebuilds a two-point line along local X; lineLength 15 gives (0,0,0) and (15,0,0).
    /// </summary>
    [ContextMenu("Clear")]
    public void refreshLine()
    {
        //Null? Initialize a list
        if (this.points == null)
        {
            points = new List<Vector3>();
        }

        //Make a cleared list, set the first point to 0,0,0 and the second point to lineLength,0,0
        points.Clear();
        points.Add(Vector3.zero);
        points.Add(new Vector3(lineLength, 0, 0));
    }

    /// <summary>
    /// Counts down only while active; at zero it clears active and rebuilds the line.
    /// </summary>
    private void Update()
    {
        if (active)
        {
            timeToDisplay -= Time.deltaTime;
            if (timeToDisplay <= 0)
            {
                active = false;
                refreshLine();
            }
        }
    }
}
