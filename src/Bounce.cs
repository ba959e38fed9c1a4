using UnityEngine;

public class Bounce : MonoBehaviour
{
    /// <summary>
    /// Moves at a fixed velocity inside a 6 by 6 box around the origin.
    /// </summary>
    private Vector3 lensDir = new Vector3(-2.1f, -2.1f, 0f);
    private float lensXMax = 3f;
    private float lensXMin = -3f;
    private float lensYMax = 3f;
    private float lensYMin = -3f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += lensDir * Time.deltaTime;

        // The sign flips only after the position has gone past a wall while heading out, so it
        // can overshoot by up to one frame's step.
        if ((transform.position.x < lensXMin && lensDir.x < 0f || transform.position.x > lensXMax && lensDir.x > 0f))
        {
            lensDir = new Vector3(-lensDir.x, lensDir.y, 0f);
        }

        if ((transform.position.y < lensYMin && lensDir.y < 0f || transform.position.y > lensYMax && lensDir.y > 0f))
        {
            lensDir = new Vector3(lensDir.x, -lensDir.y, 0f);
        }
    }
}
