using UnityEngine;

/// <summary>
/// Moves at a fixed velocity inside a 6 by 6 box around the origin.
/// </summary>
public class Bounce : MonoBehaviour
{
    private Vector3 direction = new Vector3(-2.1f, -2.1f, 0f);
    private float xMax = 3f;
    private float xMin = -3f;
    private float yMax = 3f;
    private float yMin = -3f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += direction * Time.deltaTime;

        // The sign flips only after the position has gone past a wall while heading out, so it
        // can overshoot by up to one frame's step.
        if (transform.position.x < xMin && direction.x < 0f || transform.position.x > xMax && direction.x > 0f)
        {
            direction = new Vector3(-direction.x, direction.y, 0f);
        }

        if (transform.position.y < yMin && direction.y < 0f || transform.position.y > yMax && direction.y > 0f)
        {
            direction = new Vector3(direction.x, -direction.y, 0f);
        }
    }
}
