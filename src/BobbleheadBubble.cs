/*
 * Shows a promotion bubble for one PromotionItem. Refresh fills in its localized text, dismiss
 * button and state, then either builds the buttons and replay tile at once or lets Update grow the
 * bubble along scaleCurve and build them when the grow ends. Hide starts a shrink at twice the
 * speed, and the bubble deactivates when the shrink ends. _timer, _setupDone and _hiding are
 * shared by Refresh, Hide, SetupItems and Update, and they pick which animation runs. Button and
 * replay clicks go to the item's delegates with the enclosing IMenuScreen, while dismissal goes
 * through BobbleheadController.
 */
using FTRuntime;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BobbleheadBubble : MonoBehaviour {

	public Text textElement;
   
    public GameObject button1;
    public Text button1Text;

    public GameObject button2;
    public Text button2Text;

    public GameObject replayImage;
    public Text replayText;

    public bool hideUnderlyingMenu;
    public SoundButton dismissButton;

    /// <summary>
    /// Item currently shown; Refresh replaces it, and Start deactivates the bubble if none is
    /// assigned by then.
    /// </summary>
    public Utils.PromotionItem item;
    private IMenuScreen _parentMenu;
    private MainMenu _mainMenu;

    /// <summary>
    /// Animation progress from 0 to 1, advanced at scaleSpeed per second while growing and at twice
    /// that while hiding.
    /// </summary>
    private float _timer;
    public bool useScaleAnimation;
    public AnimationCurve scaleCurve;
    public float scaleSpeed = 1;
    /// <summary>
    /// When true, Update skips the grow branch; SetupItems sets it when done, and Hide sets it too.
    /// </summary>
    private bool _setupDone;
    /// <summary>
    /// True while the shrink runs; cleared once the shrink reaches its end.
    /// </summary>
    private bool _hiding;
    /// <summary>
    /// Kept in a field because RemoveListener needs the same delegate instance that AddListener
    /// received.
    /// </summary>
    private UnityAction _dismiss;
    void Start()
    {
        // Cached once; the button handlers pass it to the item's delegates.
        _parentMenu = GetComponentInParent<IMenuScreen>();
        if (item == null) {
            gameObject.SetActive(false);
        }
    }

    public void Hide() {
        _timer = 0;
        _hiding = true;
        // Marking setup done keeps Update out of the grow branch even mid-grow, so the shrink
        // starts from scaleCurve at 1 because _timer is 0.
        _setupDone = true;
        if (hideUnderlyingMenu) {
            // Restores the main menu items that Refresh hid under the promo.
            GetMainMenu().ShowItemsFromUnderPromo(true);
        }
    }

	public void HideSelected()
	{
		// Hiding goes through the scene's BobbleheadController, not this bubble's own Hide.
		BobbleheadController controller = GameObject.FindObjectOfType <BobbleheadController>();
		controller.Hide ();
	}

    public void Refresh(Utils.PromotionItem item)
	{
        gameObject.SetActive(true);
        item.OnShow();
        // Resetting the animation state lets a Refresh during a shrink start a fresh grow, or an
        // immediate setup.
        _timer = 0;
        _setupDone = false;
        _hiding = false;
        this.item = item;
        if (hideUnderlyingMenu) {
            GetMainMenu().ShowItemsFromUnderPromo(false);
        }
        if (dismissButton != null)
        {
            // A non-dismissable item disables the dismiss button component.
            dismissButton.enabled = item.dismissable;
        }
        if (item.dismissable && dismissButton != null)
        {
            // The listener of an earlier refresh is removed first, so one click dismisses once.
            dismissButton.onClick.RemoveListener(_dismiss);
            _dismiss = () =>
            {
                GetComponentInParent<BobbleheadController>().DismissSelected();
            };
            dismissButton.onClick.AddListener(_dismiss);
        }
        LocalizationManager localizationManager = LocalizationManager.Instance;
         
        if (item.textKeys != null && item.textKeys.Length > 0)
        {
            // Only the first text key is shown.
            textElement.text = localizationManager.GetString(item.textKeys[0]);
            textElement.gameObject.SetActive(true);
        }
        else
        {
            textElement.gameObject.SetActive(false);
        }
        if (item.promotionItemDescriptionReplaceStrings != null && item.promotionItemDescriptionReplaceStrings.Length > 0) 
        {
            // With replace strings, the formatted text of the same first key overwrites the plain
            // string set above.
            textElement.text = localizationManager.GetFormattedString (item.textKeys [0], item.promotionItemDescriptionReplaceStrings);
        }

        // With the scale animation, buttons and replay stay hidden until Update finishes the grow
        // and calls SetupItems.
        if (useScaleAnimation)
        {
            if (replayImage != null)
            {
                replayImage.SetActive(false);
            }
            if (button1 != null)
            {
                button1.SetActive(false);
            }
            if (button2 != null)
            {
                button2.SetActive(false);
            }
        }
        else
        {
            SetupItems();
        }
    }

    private MainMenu GetMainMenu() {
        // Looked up in the scene on first use and cached after that.
        if (_mainMenu == null) {
            _mainMenu = FindObjectOfType<MainMenu>();
        }
        return _mainMenu;
    }

    private void SetupItems() {
        LocalizationManager localizationManager = LocalizationManager.Instance;
        // A button appears only when both its delegate and its text key are set; otherwise it is
        // hidden.
        if (item.btn1Delegate != null && item.btn1TextKey != null)
        {
            button1Text.text = localizationManager.GetString(item.btn1TextKey);
            button1.SetActive(true);

            
        }
        else
        {
            button1.SetActive(false);
        }

        if (item.btn2Delegate != null && item.btn2TextKey != null)
        {
            button2Text.text = localizationManager.GetString(item.btn2TextKey);
            button2.SetActive(true);
        }
        else
        {
            if(button2 != null)
                button2.SetActive(false);
        }

        // The replay tile takes the loaded video's thumbnail and title and restarts its wiggle
        // movement.
        if (item.loadedVideo != null)
        {
            replayImage.GetComponent<RawImage>().texture = item.loadedVideo.thumbImage;
            replayText.text = item.loadedVideo.title;
            replayImage.GetComponent<ConstantWiggleMovement>().Reset();
            replayImage.SetActive(true);
        }
        else if (replayImage != null)
        {
            replayImage.SetActive(false);
        }
        _setupDone = true;
    }

    void Update()
    {
        // With scaleSpeed 2 the timer goes from 0 to 1 in half a second while the scale follows
        // scaleCurve. At 1, SetupItems runs and sets _setupDone, which ends this branch.
        if (!_setupDone && !_hiding && useScaleAnimation)
        {
            _timer += Time.deltaTime * scaleSpeed;
            float t = scaleCurve.Evaluate(_timer);
            transform.localScale = new Vector3(t, t, 1);
            if (_timer >= 1)
            {
                SetupItems();
            }
        }
        else if (_hiding)
        {
            // The shrink runs twice as fast as the grow and plays the curve backwards through 1 -
            // _timer.
            _timer += Time.deltaTime * scaleSpeed * 2;
            if (_timer >= 1)
            {
                _hiding = false;
                // Clamping to 1 makes the lines below set the scale to scaleCurve(0), leaving the
                // bubble at its starting size for the next grow.
                _timer = 1;
                gameObject.SetActive(false);
            }
            float t = scaleCurve.Evaluate(1 - _timer);
            transform.localScale = new Vector3(t, t, 1);
        }
    }


    public void Btn1Selected()
    {
        // SetupItems shows button1 only when btn1Delegate is set, and this call relies on that.
        item.btn1Delegate(_parentMenu);
    }

    public void Btn2Selected()
    {
        if (item.btn2Delegate != null) 
        item.btn2Delegate(_parentMenu);
    }

    public void ReplayButtonSelected() {
        if (item == null || item.loadedVideo == null) {
            return;
        }

        // The first button's delegate runs before playback, then the loaded video plays from its
        // URL.
        if (item.btn1Delegate != null) {
            item.btn1Delegate(_parentMenu);
        }
        Everyplay.PlayVideoWithURL(item.loadedVideo.videoURL);
    }
}
