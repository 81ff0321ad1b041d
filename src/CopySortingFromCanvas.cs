/*
 * Draws this renderer on the "ui" layer, one sorting order above the given canvas, checking every
 * frame until the canvas exists. The frame that finds the canvas only caches it, and the order is
 * copied from the next frame on.
 */
using UnityEngine;

public class CopySortingFromCanvas : MonoBehaviour
{
	public CopySortingFromCanvas()
	{
	}

	private void Start()
	{
		this._renderer = GetComponent<Renderer>();
		this._renderer.sortingLayerName = "ui";
	}

	private void Update()
	{
		if (this._canvas != null)
		{
			this._renderer.sortingOrder = this._canvas.sortingOrder + 1;
		}
		else if (this.canvasObject.GetComponent<Canvas>())
		{
			this._canvas = this.canvasObject.GetComponent<Canvas>();
		}
	}

	public GameObject canvasObject;

	private Canvas _canvas;

	private Renderer _renderer;
}
