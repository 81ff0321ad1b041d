/*
 * On each enable, shows a random entry of sprites; an empty array leaves the sprite unchanged.
 */
using UnityEngine;
using UnityEngine;


public class RandomSpriteSwapper : MonoBehaviour
{

    public Sprite[] sprites;

    void OnEnable()
    {
        if (sprites.Length > 0)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
        }
    }
}
