/*
 * Makes a Text label count toward the player's coin or key total by a step each frame, and flies
 * an item image onto the label when something is gained. Counting and the fly-in share _getState:
 * runGetAnimation sets state 1 (wait), Update moves to state 2 (fly with easing), then state 3 (a
 * scale pop on itemImage), and then back to 0. Counting only runs while the fly-in is not running,
 * so the label stays at its lowered value until the item lands.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUpdater : MonoBehaviour {
	
	private Text _text;
	
	[HideInInspector]
	public Text plusCoinsText;
	private int _frame;
	private bool _updating;
	
	public Utils.Currency currency;
	
	private bool _runningGetAnimation;
	public GameObject itemToGet;
	public GameObject itemImage;
	private float _getTimer;
	/// <summary>
	/// Only the starting value; runGetAnimation sets this to 1.2 s and _getRunTime to 0.5 s on
	/// every call.
	/// </summary>
	private float _getWaitTime = 0.2f;
	private float _getRunTime = 0.5f;
	
	private int _getState;
	
	private Vector2 _getItemStartPosition;
	private float _itemPopAnimationTime = 0.3f;
	
	[HideInInspector]
	public int getAmount = 1;
	
	private float _itemStartScale = 1.0f;
	
	public float baseWidth = 50;
	public float coinAmountMultiplier = 2.5f;
	public float coinLargeAmountLimiter = 5.0f;
	
	private bool _overrideAmount;
	private bool _hasShownPlusCoins;
	private bool _hasStarted;
	
	[HideInInspector]
	public Transform _flyingCoins;
	private ParticleSystem _particles;
	private ParticleAttraction _particleAttraction;
	
	[HideInInspector]
	public Transform coinImage;
	
	[HideInInspector]
	public RectTransform bg;
	
	[HideInInspector]
	public Transform IAPButton;
	
	private int _amount;
	
	void Start() {
		_text = GetComponent<Text>();
		
		// runGetAnimation sets _overrideAmount, so if Start runs after it, the lowered label it
		// wrote is not replaced by the key total.
		if (!_overrideAmount) {
			if (currency == Utils.Currency.Keys) {
				_text.text = SingletonBase<GameManager>.Instance.PlayerData.keys.ToString();
			}
		}
	}

	void Update() {
		if (SingletonBase<GameManager>.Instance.PlayerData == null || _text == null) {
			return;
		}
		
		int playerDataCurrency = 0;
		
		if (currency == Utils.Currency.Coins) {
			playerDataCurrency = SingletonBase<GameManager>.Instance.PlayerData.coins;
		} else {
			playerDataCurrency = SingletonBase<GameManager>.Instance.PlayerData.keys;
		}
		
		// The label must always hold a plain integer, or int.Parse throws a FormatException on
		// every frame.
		int textCurrency = int.Parse(_text.text);
		
		if (_runningGetAnimation == false) {
			// For keys, counting is switched on every frame that the fly-in is not running, so the
			// label follows the key total without a separate trigger.
			if (currency == Utils.Currency.Keys && !_updating) {
				//Hack... beacuse the PlayerData in GameManager gets updated instantly on key spend event..
				_updating = true;
			}
			
			if (_updating) {
				
				int difference = Mathf.Abs(textCurrency - playerDataCurrency);
				// The step is a 26th of the gap, but at least 1, so big gaps close fast and small
				// ones by ones: a gap of 520 steps by 20 and then by 19, while a gap of 20 steps
				// by 1 each frame.
				int toAdd = Mathf.Max(difference/26, 1);

				if (playerDataCurrency > textCurrency) {
					_text.text = (textCurrency + toAdd).ToString();
				} else if (playerDataCurrency < textCurrency) {
					_text.text = (textCurrency - toAdd).ToString();
				} else {
					_updating = false;
					
					_hasShownPlusCoins = false;
					_hasStarted = false;
				}
			}
			_frame++;
			
			// State 3 is reached only after the fly-in clears _runningGetAnimation, which is why
			// the pop runs in this branch.
			if (_getState == 3) {
				_getTimer += Time.deltaTime;
				if (_getTimer >= _itemPopAnimationTime) {
					_getTimer = _itemPopAnimationTime;
					_getState = 0;
				}
				// PingPong over half the pop time lifts the scale from 1 to 1.5 at 0.15 s and back
				// to 1 at 0.3 s, times the scale that itemImage had when the fly-in ended.
				float scale = 1.0f + Mathf.PingPong(_getTimer, _itemPopAnimationTime * 0.5f) / (_itemPopAnimationTime * 0.5f) * 0.5f;
				itemImage.transform.localScale = new Vector3(scale * _itemStartScale, scale * _itemStartScale, 1.0f);
			}
		
		} else {
			// State 1 holds the item at its start position until _getWaitTime has passed, then
			// starts the flight timer.
			if (_getState == 1) {
				//Wait
				_getTimer -= Time.deltaTime;
				if (_getTimer <= 0) {
					_getTimer = _getRunTime;
					_getState = 2;
				}
			
			} else if (_getState == 2) {
				//Update
				_getTimer -= Time.deltaTime;
				if (_getTimer <= 0) {
					_getState = 3;
					_runningGetAnimation = false;
					
					// Zeroing the timer before the position is worked out below makes progress
					// exactly 1 on the last frame, so the item lands exactly on the label.
					_getTimer = 0;
					
					// The scale is captured here, before the pop in state 3 changes it, so the pop
					// scales relative to it.
					_itemStartScale = itemImage.GetComponent<RectTransform>().localScale.x;
					
					itemToGet.SetActive(false);
				}
				
				RectTransform rt = (RectTransform)transform;
				Vector2 targetPos = rt.position;
				
				// The cosine eases the flight in and out: at a quarter of the time, progress is
				// about 0.146; at half the time, it is 0.5.
				float progress = 1.0f - (_getTimer / _getRunTime);
				progress = 0.5f - Mathf.Cos(progress * Mathf.PI) * 0.5f;
				
				itemToGet.transform.position = new Vector2(Mathf.Lerp(_getItemStartPosition.x, targetPos.x, progress), Mathf.Lerp(_getItemStartPosition.y, targetPos.y, progress));
			}
		}
	}
	
	/// <summary>
	/// Starts the fly-in from a world position. The label is set to the current total minus
	/// getAmount, so the total must already include the gained amount; counting then shows the rise
	/// once the item lands.
	/// </summary>
	public void runGetAnimation(Vector2 startPosition) {
		_runningGetAnimation = true;
		
		_getRunTime = 0.5f;
		_getWaitTime = 1.2f;
		
		_getTimer = _getWaitTime;
		
		_getState = 1;
		
		itemToGet.transform.position = startPosition;
		// The start point is read back from the transform, so the flight begins from exactly where
		// the item was placed.
		_getItemStartPosition = itemToGet.transform.position;
		
		itemToGet.SetActive(true);
		
		if (_text == null) {
			_text = GetComponent<Text>();
		}
		
		// For other currency values the label is left unchanged.
		if (currency == Utils.Currency.Coins) {
			_text.text = (SingletonBase<GameManager>.Instance.PlayerData.coins - getAmount).ToString();
		} else if (currency == Utils.Currency.Keys) {
			_text.text = (SingletonBase<GameManager>.Instance.PlayerData.keys - getAmount).ToString();	
		}
		
		_overrideAmount = true;
	}
}
