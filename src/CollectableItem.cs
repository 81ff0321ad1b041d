using UnityEngine;

/// <summary>
/// A mission's collectable ("Level Items/..."): player 1's car picks it up on contact, the scene
/// counts it (BaseScene.ItemCollected) and it is gone, so the next one of its layout shows.
/// </summary>
public class CollectableItem : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		CarBehavior car = other.GetComponentInParent<CarBehavior>();
		if (car == null || car.GetPlayer() != 1)
		{
			return;
		}
		GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>().ItemCollected(gameObject);
		Destroy(gameObject);
	}
}
