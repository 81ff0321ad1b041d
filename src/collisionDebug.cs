/*
 * Logs the name of each object tagged Enemy that collides with this one.
 */
using UnityEngine;

public class collisionDebug : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Enemy") {
            print(coll.gameObject.name);
        }
    }
}
