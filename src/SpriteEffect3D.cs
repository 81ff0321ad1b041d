/*
 * Fakes depth at Start by building stacked, darker copies of this object's child sprites. Each
 * group of copies sits under a new sibling object that rotates at the same speed.
 */
using UnityEngine;

public class SpriteEffect3D : MonoBehaviour 
{
	public float depthDim = 0.1f;
	public bool useGreenInline = true;

	private void Start()
	{
		CreateLayers ();
	}

	private void CreateLayers()
	{
		Transform meTransform = GetComponent<Transform> ();
		int childCount = meTransform.childCount;
		RotationMovement movement = GetComponent<RotationMovement>();

		// The speed is copied from the parent movement first, so every copy created below inherits
		// it.
		if(movement.parentMovement != null)
		{
			movement.speed = movement.parentMovement.speed;
		}

		float[] colorDims = { 0.9f,0.6f,0.5f,0.4f,0.3f };

		for(int i = 0; i < 5; i++)
		{
			// Copies for i = 0 to 4 sit i units higher in y, with sorting orders -1 to -5 and
			// tints from 0.9 down to 0.3, so each is drawn behind the previous one and darker.
			CreateChild(-1 - (i * 1), new Color(colorDims[i],colorDims[i],colorDims[i]), (i * 1));
		}

		if(useGreenInline)
		{
			// The optional black copy sits one unit lower at order -6, behind every other layer.
			CreateChild(-6, Color.black, -1.0f);
		}
	}

	private void CreateChild(int sortingOrder, Color color, float yOffset)
	{
		Transform meTransform = GetComponent<Transform> ();
		int childCount = meTransform.childCount;
		RotationMovement movement = GetComponent<RotationMovement>();
		GameObject parentGo = new GameObject();
		parentGo.transform.parent = transform.parent;
		parentGo.transform.position = new Vector3(meTransform.position.x,meTransform.position.y + yOffset,meTransform.position.z);
		parentGo.transform.rotation = transform.rotation;
		RotationMovement childMove = parentGo.AddComponent<RotationMovement>();
		childMove.speed = movement.speed;
		for(int i = 0; i < childCount; i++)
		{
			Transform childTransform = meTransform.GetChild(i);
			SpriteRenderer childSpriteRenderer = childTransform.GetComponent<SpriteRenderer>();

			if(childSpriteRenderer == null)
			{
				continue;
			}

			// The original child is also moved to the Arena layer, so its order is compared with
			// the copies' orders.
			childSpriteRenderer.sortingLayerName = "Arena";

			GameObject go = new GameObject();
			go.transform.position = new Vector3(childTransform.position.x,childTransform.position.y + yOffset,childTransform.position.z);
			go.transform.rotation = parentGo.transform.rotation;
			SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = childSpriteRenderer.sprite;
			renderer.color = color;
			renderer.sortingLayerName = "Arena";
			renderer.sortingOrder = sortingOrder;
			go.transform.parent = parentGo.transform;
		}
	}
}
