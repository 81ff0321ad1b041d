/*
 * Drives a coin text that counts toward the player's stored coin total. PlayCoins rewinds the
 * shown value by the gain and sends out flying coin particles. 0.7 s later StartUpdating shakes
 * the coin icon, shows the "+" amount and starts the count. Update then steps the shown value
 * toward PlayerData.coins until they match. ReScaleCoinBar widens the background and moves the
 * shop button as the number of digits grows.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounterAnimation : MonoBehaviour
{
    /// <summary>
    /// ParticlesStarted means waiting for the delayed StartUpdating. CounterStarted means Update is
    /// stepping the value. NotStarted means idle.
    /// </summary>
    private enum CounterState
    {
        NotStarted,
        ParticlesStarted,
        CounterStarted
    }

    private Text _text;
    [Header("UI objects")]
    public Text plusCoinsText;

    private int _frame;
    private CounterState _state;
    private bool _updating;
    private bool _overrideAmount = false;
    private bool _hasStarted;

    public Transform _flyingCoins;
    private ParticleSystem _particles;
    private ParticleAttraction _particleAttraction;
    public Transform coinImage;
    public RectTransform bg;
    public Transform IAPButton;

    private int _amount;
    private int _amountFromplayCall;

    /// <summary>
    /// -1 means the value has not been read yet; PlayCoins loads the stored total while it still
    /// holds -1.
    /// </summary>
    private int _counterValue = -1;
    private int _playerDataValue = -1;

    [Header("Coin bar width")]
    public float baseWidth = 50;
    [Header("Coin effect")]
    public float coinAmountMultiplier = 2.5f;
    public float coinLargeAmountLimiter = 5f;
    private bool _isRunning = true;

    void Awake()
    {
        if (_flyingCoins != null)
        {
            _particles = _flyingCoins.GetComponent<ParticleSystem>();
            _particleAttraction = _flyingCoins.GetComponent<ParticleAttraction>();
        }
    }

    void Start()
    {
        _text = GetComponent<Text>();
        if (SingletonBase<GameManager>.Instance.PlayerData == null || _text == null)
        {
            return;
        }

        ReScaleCoinBar();

        // A PlayCoins call made before Start has already set a rewound value and changed the
        // state, so only an untouched counter is loaded here.
        if (this._state == CounterState.NotStarted)
        {
            _counterValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
        }
        // To make sure the counter doesn't make wrong transitions at beginning of the game.
        _playerDataValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
        UpdateText();
    }

    void OnEnable()
    {
        MenuScreenBase.EnteredMenu += this.EnteredMenu;
    }

    void OnDisable()
    {
        MenuScreenBase.EnteredMenu -= this.EnteredMenu;
    }

    /// <summary>
    /// On menu entry an idle counter shows the stored total directly, so changes made elsewhere
    /// appear without animating.
    /// </summary>
    private void EnteredMenu () {
        if(this._state == CounterState.NotStarted && this._text != null) {
			this._text.text = SingletonBase<GameManager>.Instance.PlayerData.coins.ToString();
		}
	}

    private void UpdateText()
    {
        if (this._text != null)
        {
            this._text.text = _counterValue.ToString();
        }
    }

    /// <summary>
    /// Starts the coin counter animation for the
    /// given amount of added coins.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void PlayCoins(int amount = 0, bool showCoins = true)
    {
        if (SingletonBase<GameManager>.Instance.PlayerData == null)
        {
            return;
        }

        if (_counterValue == -1)
        {
            _counterValue = SingletonBase<GameManager>.Instance.PlayerData.coins;
        }

        // With a given amount, the display starts at the stored total minus that amount: 500
        // stored and 120 gained shows 380 and counts up. With amount 0, the gain is taken from
        // what the display still shows: 380 shown and 500 stored gives 120.
        if (amount != 0)
        {
            _counterValue = SingletonBase<GameManager>.Instance.PlayerData.coins - amount;
        }
        else
        {
            amount = SingletonBase<GameManager>.Instance.PlayerData.coins - _counterValue;
        }

        ReScaleCoinBar();

        UpdateText();

        // Only a positive gain with showCoins plays the particle and shake sequence. Losses and
        // hidden gains start counting at once.
        if (amount > 0 && showCoins)
        {
            this.plusCoinsText.GetComponent<ShowCoinUpdate>().Reset();

            this._amount = amount;
            this._amountFromplayCall = this._amount;

            // StartUpdating is invoked by name, so renaming it silently breaks the delayed start.
            Invoke("StartUpdating", 0.7f);

            this._state = CounterState.ParticlesStarted;
            StartCoins(amount);
        }
        else
        {
            this._state = CounterState.CounterStarted;
        }
    }

    void Update()
    {
        if (SingletonBase<GameManager>.Instance.PlayerData == null || _text == null)
        {
            return;
        }

        this._playerDataValue = SingletonBase<GameManager>.Instance.PlayerData.coins;

        if (this._state == CounterState.CounterStarted)
        {
            // Each frame moves about 1/26 of the remaining gap, and at least 1, so big changes
            // close fast and small ones tick by one. A gap of 260 moves 10, and a gap of 20 moves
            // 1.
            int diff = Mathf.Abs(this._counterValue - this._playerDataValue);

            int step = Mathf.Max(diff / 26, 1);

            if (_playerDataValue > this._counterValue)
            {
                this._counterValue = this._counterValue + step;
            }
            else if (_playerDataValue < _counterValue)
            {
                this._counterValue = this._counterValue - step;
            }
            else
            {
                _state = CounterState.NotStarted;
            }

            UpdateText();
        }
    }

    /// <summary>
    /// Recalculates coin bar lenght.
    /// </summary>
    void ReScaleCoinBar()
    {
        if (this.IAPButton == null || bg == null)
        {
            return;
        }

        // Sizes of the background holder and text positions will be changed.
        // They have to behave accordingly, so that they are at the right position
        // in elementary numbers.
        float changeAmountPerElemetarynum = -baseWidth - 3f;
        
        Vector3 buttonPos = Vector3.zero;
        Vector2 backgroundHolderSize = new Vector2(60, 15);

        int coins = SingletonBase<GameManager>.Instance.PlayerData.coins;

        if (coins < 1000)
        {
            backgroundHolderSize.x = baseWidth;
            buttonPos.x = changeAmountPerElemetarynum;
        }
        else if (coins < 10000)
        {
            backgroundHolderSize.x = baseWidth + 10;
            buttonPos.x = changeAmountPerElemetarynum - 10f;
        }
        else if (coins < 100000)
        {
            backgroundHolderSize.x = baseWidth + 20;
            buttonPos.x = changeAmountPerElemetarynum - 20f;
        }
        else if (coins < 1000000)
        {
            backgroundHolderSize.x = baseWidth + 30;
            buttonPos.x = changeAmountPerElemetarynum - 30f;
        }
        else
        {
            backgroundHolderSize.x = baseWidth + 40;
            buttonPos.x = changeAmountPerElemetarynum - 40f;
        }

        this.bg.sizeDelta = backgroundHolderSize;
        this.IAPButton.localPosition = buttonPos;
    }

    void StopShaking()
    {
        this.coinImage.GetComponent<CoinAnimation>().SetShaking(false);
    }

    void StartUpdating()
    {
        this._state = CounterState.CounterStarted;

        if (this._amount != 0)
        {
            if (this.coinImage != null)
            {
                this.coinImage.GetComponent<CoinAnimation>().StartShaking();
            }

            if (this.plusCoinsText && _amountFromplayCall == 0)
            {
                this.plusCoinsText.GetComponent<ShowCoinUpdate>().Show(this._amount);
            }

            this._amount = 0;
        }

        // The "+" text shows the amount recorded by PlayCoins. The record is then cleared, so a
        // repeated call shows nothing.
        if (_amountFromplayCall != 0)
        {
            this.plusCoinsText.GetComponent<ShowCoinUpdate>().Show(this._amountFromplayCall);
        }

        _amountFromplayCall = 0;
    }

    void StartCoins(int amount)
    {
        if (this._flyingCoins != null)
        {
            // The burst sound plays only when the active scene is the menu; the particles play in
            // any scene.
            if( SingletonBase<GameManager>.Instance.activeScene == Utils.Scenes.Menu ) {
                SingletonBase<AudioManager>.Instance.FXPlayOneShot("Moneybang_ver2_bip", true);
            }

            // Calculate the amount of particles. It is calculated to be a multiplayer of
            // the number of coins to get desired amounts.
            int calculatedAmount = (int)(amount * coinAmountMultiplier);

            // Up to 100 particles grow linearly with the gain, and beyond that by a square root.
            // 100 coins times 2.5 gives 250, which becomes 100 + sqrt(150) * 5 ≈ 161. The clamp
            // then keeps the count between 5 and 400.
            if (calculatedAmount > 100)
            {
                calculatedAmount = (int)(100 + Mathf.Sqrt(calculatedAmount - 100) * coinLargeAmountLimiter);
            }

            calculatedAmount = Mathf.Clamp(calculatedAmount, 5, 400);

            ParticleSystem.EmissionModule emission = _particles.emission;

            ParticleSystem.MinMaxCurve rate = emission.rate;
            rate.constantMax = calculatedAmount;
            emission.rate = rate;

            _particles.Play();
        }
    }
}
