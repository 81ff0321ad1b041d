using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" label beside the coin counter: Show writes the amount, then the label rises and fades
/// out over showTime and hides itself; Reset hides it at once and puts it back in place.
/// </summary>
[RequireComponent(typeof(Text))]
public class ShowCoinUpdate : MonoBehaviour
{
	public float showTime = 1.5f;
	public float riseDistance = 30f;

	private Text _text;
	private Vector3 _startPosition;
	private float _timer = -1;

	// The label may start inactive, so it is set up on first use instead of in Awake.
	private void Setup()
	{
		if (_text == null)
		{
			_text = GetComponent<Text>();
			_startPosition = transform.localPosition;
		}
	}

	public void Reset()
	{
		Setup();
		_timer = -1;
		transform.localPosition = _startPosition;
		gameObject.SetActive(false);
	}

	public void Show(int amount)
	{
		Setup();
		_text.text = "+" + amount.ToString();
		Color color = _text.color;
		_text.color = new Color(color.r, color.g, color.b, 1f);
		transform.localPosition = _startPosition;
		_timer = 0;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if (_timer < 0)
		{
			return;
		}
		_timer += Time.deltaTime;
		float progress = Mathf.Clamp01(_timer / showTime);
		transform.localPosition = _startPosition + new Vector3(0, riseDistance * progress, 0);
		Color color = _text.color;
		_text.color = new Color(color.r, color.g, color.b, 1f - progress);
		if (progress >= 1)
		{
			_timer = -1;
			gameObject.SetActive(false);
		}
	}
}
