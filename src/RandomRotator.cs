using UnityEngine;

public class RandomRotator : MonoBehaviour
{
    public Transform[] rotatingObjects;
    public float[] rotateAmounts;
    public bool MoveX;
    public bool MoveY;

    public bool swapDirectionOnNonZeroValues = true;

    void Start()
    {
        // One index is picked for all objects, so they all rotate by the same amount.
        // rotateAmounts must be non-empty or indexing throws.
        int index = Random.Range(0, rotateAmounts.Length);
        foreach (Transform obj in rotatingObjects)
        {
            // A zero amount leaves the object untouched, including its Torquetor direction.
            if (rotateAmounts[index] != 0f)
            {
                Vector3 angles = obj.rotation.eulerAngles;
                angles.z += rotateAmounts[index];


                if (obj.GetComponent<HingeJoint2D>() != null)
                {
                    HingeJoint2D hj2D = obj.GetComponent<HingeJoint2D>();

                    // calculate the old anchor position
                    Vector2 oldAnchorPosition = hj2D.anchor;
                    oldAnchorPosition = obj.transform.TransformPoint(oldAnchorPosition);

                    // apply the random rotation
                    obj.rotation = Quaternion.Euler(angles);

                    // calculate the difference with the new anchor position after rotation of the object
                    Vector2 newAnchorPosition = obj.transform.TransformPoint(hj2D.anchor);
                    // This is the world-space distance the anchor moved. For example, anchor (1,0)
                    // rotated 90° about the origin moves to (0,1), a difference of (-1,1).
                    newAnchorPosition -= oldAnchorPosition;

                    RigidbodyConstraints2D constraints = hj2D.connectedBody.transform.GetComponent<Rigidbody2D>().constraints;
                    // Axes not enabled by MoveX/MoveY are zeroed, so the connected body shifts
                    // only along enabled axes.
                    if (!MoveX)
                        newAnchorPosition.x = 0f;
                    if (!MoveY)
                        newAnchorPosition.y = 0f;

                    // shift the new parent object back with the difference
                    hj2D.connectedBody.transform.Translate(newAnchorPosition);

                }
                else
                {
                    obj.rotation = Quaternion.Euler(angles);
                }

                // Objects that received a non-zero rotation and carry a Torquetor also spin the
                // opposite way, when swapDirectionOnNonZeroValues is set.
                if (swapDirectionOnNonZeroValues && obj.GetComponent<Torquetor>())
                    obj.GetComponent<Torquetor>().angularVelocity = -obj.GetComponent<Torquetor>().angularVelocity;
            }
        }
    }

}
