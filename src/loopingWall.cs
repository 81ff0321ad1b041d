/*
 * Moves three child segments to the right and wraps each back behind another once it passes 1.5
 * times distance, either by physics forces or by moving transforms directly.
 */
using UnityEngine;

public class loopingWall : MonoBehaviour
{
    public float force = 200f;
    public float speed = 20f;
    public float distance = 335f;
    public bool physicMovement = true;

    private Transform[] _transforms = new Transform[3];
    private Rigidbody2D[] _rigidBodies = new Rigidbody2D[3];

    private void Start()
    {
        int i = 0;

        // Expects exactly three children: a fourth would overrun the three-slot arrays, and fewer
        // leave null entries.
        foreach (Transform t in transform)
        {
            _transforms[i] = t;
            _rigidBodies[i] = t.GetComponent<Rigidbody2D>();
            i++;
        }
    }

    void FixedUpdate()
    {
        if (physicMovement)
        {
            foreach (Rigidbody2D r in _rigidBodies)
            {
                // Above speed it brakes with full force; at or below it pushes right with half, so
                // velocity hovers around speed.
                if (r.velocity.x > speed)
                {
                    r.AddForce(Vector2.left * r.mass * force);
                }
                else
                {
                    r.AddForce(Vector2.right * r.mass * force / 2);
                }
            }
        }
    }

    void Update()
    {

        for (int i = 0; i < _transforms.Length; i++)
        {
            Transform trans = _transforms[i];

            if (!physicMovement)
            {
                Vector3 pos = trans.position;
                pos.x += speed * Time.deltaTime;
                trans.position = pos;
            }

            // With distance 335 the wrap happens past x 502.5, and the segment moves to 335 left
            // of the next one in array order, the last wrapping relative to the first.
            if (trans.position.x > distance * 1.5f)
            {
                if (i < _transforms.Length - 1)
                {
                    Vector3 lastTransPos = _transforms[i + 1].position;
                    lastTransPos.x -= distance;
                    trans.position = lastTransPos;
                }
                else
                {
                    Vector3 firstTransPos = _transforms[0].position;
                    firstTransPos.x -= distance;
                    trans.position = firstTransPos;
                }
            }
        }
    }
}
