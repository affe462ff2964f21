/*
 * Draws a straight line from this object to a target with its LineRenderer, styled once in Start.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    LineRenderer LaserLine;
    Transform Target;
    bool onTarget;

    void Start()
    {
        onTarget = false;
        LaserLine = GetComponent<LineRenderer>();
        LaserLine.sortingLayerName = "effect";
        LaserLine.useWorldSpace = true;
        LaserLine.SetColors(Color.green, Color.blue);
        LaserLine.startWidth = .1f;
        LaserLine.endWidth = .2f;
    }

    /// <summary>
    /// Sets both ends once, so Start must have run first and the line does not follow later
    /// movement.
    /// </summary>
    public void Shot(GameObject _target)
    {

        Debug.Log("!!!");
		Target = _target.transform; 
		LaserLine.SetPosition(0, transform.position);
		LaserLine.SetPosition(1, Target.position);

    }

}
