using UnityEngine;

/// <summary>
/// Shows a mission's collectables one at a time, in the order of their layout: the next one appears
/// when the one on show has been picked up (destroyed or hidden). Removes itself when all are gone.
/// </summary>
public class CollectableHandler : MonoBehaviour
{
	public GameObject[] collectables;

	private int _current = -1;

	private void Start()
	{
		foreach (GameObject collectable in collectables)
		{
			if (collectable != null)
			{
				collectable.SetActive(false);
			}
		}

		ShowNext();
	}

	private void Update()
	{
		if (_current < 0 || _current >= collectables.Length)
		{
			return;
		}

		GameObject shown = collectables[_current];
		if (shown == null || !shown.activeSelf)
		{
			ShowNext();
		}
	}

	private void ShowNext()
	{
		_current++;
		while (_current < collectables.Length && collectables[_current] == null)
		{
			_current++;
		}

		if (_current >= collectables.Length)
		{
			Destroy(this);
			return;
		}

		collectables[_current].SetActive(true);
	}
}
