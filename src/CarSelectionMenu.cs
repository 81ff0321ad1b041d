/*
 * Runs the pre-match selection screen, where players pick cars, helmets and an arena from five
 * scroll views. OnEnable runs first: it copies the chosen game mode into the match settings,
 * limits the arena list to that mode, and shows, hides and moves the views for single-player or
 * local two-player. Show, or WillEnterMenu when the lists are empty, refreshes all five views.
 * Update then keeps the start button usable only while every view reports an unlocked selection.
 * OnClickPlay repeats that check, checks player one's car and the level against the player data,
 * reports analytics and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using System.Collections.Generic;



/// <summary>
/// Parts of the shared state come from MenuScreenBase, such as _gman, firstSelectedButton and the
/// Update, OnEnable and Show hooks, which each override calls through to first.
/// </summary>
public class CarSelectionMenu : MenuScreenBase
{


    #region member variables

    public GameObject chooseHelmetButton;

    public Sprite helmetUpImage;
    public Sprite helmetDownImage;
    public Sprite carUpImage;
    public Sprite carDownImage;

    public GameObject enableBlueCarsScrollButton;
    public GameObject enableRedCarsScrollButton;

    public GameObject enableBlueHelmetsScrollButton;
    public GameObject enableRedHelmetsScrollButton;

    public GameObject enableArenasScrollButton;

    public GameObject scrollViewCarsBlue;
    public GameObject scrollViewCarsRed;
    public GameObject scrollViewHelmetsBlue;
    public GameObject scrollViewHelmetsRed;
    public GameObject scrollViewArenas;
    public GameObject caption;
    public GameObject startGameButton;

    LocalizationManager lman;

    bool _resourcesLoaded = false;
    int _activeBlueCarID = 0;
    int _activeRedCarID = 0;
    int _activeBlueHelmetID = 0;
    int _activeRedHelmetID = 0;
    int _activeArena = 0;
    /// <summary>
    /// True while the car lists are the visible pair and false while the helmet lists are;
    /// SwapCarsToHelmets flips it, and OnEnable sets it back to true.
    /// </summary>
    bool showCars = true;
    bool _scrollListButtonSelected = false;
    bool _submitButtonDown = false;
    bool _scrollListActive = false;
    #endregion //member variables

    public GameObject carSelectionScrollViewItemPrefab;

    #region unity methods


    #region screen methods

    protected override void Update()
    {
        base.Update();

        // All five views must report an unlocked selection, including any that OnEnable
        // deactivated; the check runs every frame, so the button follows each change of selection.
        if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected
        && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
        {
            startGameButton.GetComponent<SoundButton>().interactable = true;
        }
        else
        {
            startGameButton.GetComponent<SoundButton>().interactable = false;
        }

    }

    public override void Show()
    {
        base.Show();
        // Fills the lists after the base class has shown the screen, so the five views are rebuilt
        // each time the screen is shown this way.
        RefreshScrollViews();
    }

    // Back from a match the menu stack puts this screen up without Show, its lists still empty.
    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
        // Only the arena list is checked; an empty arena list stands for all five being empty, and
        // a filled one skips the refresh so the lists are not rebuilt.
        if (scrollViewArenas.GetComponent<ScrollViewBehavior>().Items.Count == 0)
        {
            RefreshScrollViews();
        }
    }

    /// <summary>
    /// Refreshes all five views, including any that are inactive, so a view that is switched on
    /// later already has its items.
    /// </summary>
    private void RefreshScrollViews()
    {
        scrollViewArenas.GetComponent<ArenaScrollView>().Refresh();
        scrollViewCarsBlue.GetComponent<CarScrollView>().Refresh();
        scrollViewCarsRed.GetComponent<CarScrollView>().Refresh();
        scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().Refresh();
        scrollViewHelmetsRed.GetComponent<HelmetScrollView>().Refresh();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Cached here because OnEnable runs before the screen is used, so later code can read the
        // localization instance without another lookup.
        lman = SingletonBase<LocalizationManager>.Instance;
     
        GameManager gman = SingletonBase<GameManager>.Instance;
        // The mode is copied here and again in OnClickPlay, so the match settings carry the
        // selected mode even if it changes between the two.
        gman.matchSettings.gameMode = gman.selectedGameMode;

        // set predefined level IDs for classic and KOTH modes
        if (gman.selectedGameMode == Utils.GameMode.Classic)
        {
            // Classic and KOTH each show their own set of arenas; any other mode logs an error and
            // leaves the arena list as it was.
            scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(false);
        }
        else if (gman.selectedGameMode == Utils.GameMode.Koth)
        {
            scrollViewArenas.GetComponent<ArenaScrollView>().SetKothModeLevels(true);
        }
        else
        {
            UnityEngine.Debug.LogError("Car selection screen entered with invalid game mode");
        }

        // disabling selected scroll views
        if (!gman.matchSettings.p1AIOn && gman.matchSettings.p2AIOn)	// single player mode
        {
            scrollViewCarsBlue.SetActive(true);
            scrollViewHelmetsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(false);
            scrollViewHelmetsRed.SetActive(false);
            chooseHelmetButton.SetActive(false);

            var helmets = scrollViewHelmetsBlue.GetComponent<RectTransform>();
            var redHelmets = scrollViewHelmetsRed.GetComponent<RectTransform>();

            // Anchors come first, then the parent, then the world position, so the helmet list
            // ends on the red list's spot under the red list's parent.
            helmets.anchorMin = redHelmets.anchorMin;
            helmets.anchorMax = redHelmets.anchorMax;
            helmets.parent = redHelmets.parent;
            helmets.position = redHelmets.position;

            showCars = true;

            // Player two's car, helmet and the level are set to 0. Car and level 0 pass
            // OnClickPlay's ownership checks without a PlayerData lookup.
            _gman.matchSettings.p2Car = 0;
            _gman.matchSettings.p2Helmet = 0;
            _gman.matchSettings.level = 0;

            // The blue helmet enable button takes the red car button's place, which matches the
            // helmet list now sitting on the red side.
            var enableHelmetsButton = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
            var enableCarsButton = enableRedCarsScrollButton.GetComponent<RectTransform>();
            enableHelmetsButton.anchorMin = enableCarsButton.anchorMin;
            enableHelmetsButton.anchorMax = enableCarsButton.anchorMax;
            enableHelmetsButton.parent = enableCarsButton.parent;
            enableHelmetsButton.position = enableCarsButton.position;
			
            positionEnableScrolllistButtons();
        }
        else if (!gman.matchSettings.p1AIOn && !gman.matchSettings.p2AIOn)	// local multiplayer mode
        {
            scrollViewCarsBlue.SetActive(true);
            scrollViewHelmetsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(true);
            scrollViewHelmetsRed.SetActive(false);
            chooseHelmetButton.SetActive(true);

            var helmets = scrollViewHelmetsBlue.GetComponent<RectTransform>();
            var cars = scrollViewCarsBlue.GetComponent<RectTransform>();


            // Each blue helmet list is put exactly over the blue car list, so toggling swaps the
            // contents of one screen area without moving the layout.
            helmets.anchorMin = cars.anchorMin;
            helmets.anchorMax = cars.anchorMax;
            helmets.parent = cars.parent;
            helmets.position = cars.position;

            showCars = true;

            var enableHelmetsButton = enableBlueHelmetsScrollButton.GetComponent<RectTransform>();
            var enableCarsButton = enableBlueCarsScrollButton.GetComponent<RectTransform>();

            enableHelmetsButton.anchorMin = enableCarsButton.anchorMin;
            enableHelmetsButton.anchorMax = enableCarsButton.anchorMax;
            enableHelmetsButton.parent = enableCarsButton.parent;
            enableHelmetsButton.position = enableCarsButton.position;
			
            positionEnableScrolllistButtons();
        }

        // Every enable-scroll button is hidden in every mode, after the layout code above has
        // moved some of them.
        enableBlueCarsScrollButton.SetActive(false);
        enableRedCarsScrollButton.SetActive(false);
        enableBlueHelmetsScrollButton.SetActive(false);
        enableRedHelmetsScrollButton.SetActive(false);
        enableArenasScrollButton.SetActive(false);
    }


    #endregion //screen methods


    #region unused Apple TV code

    /// <summary>
    /// While a scroll list is active, the first back press moves focus to the screen's first button
    /// and turns all lists off, and only a later press leaves the screen.
    /// </summary>
    protected override void OnAppleTVBackButtonClick()
    {
        if (_scrollListActive)
        {
            EventSystem.current.SetSelectedGameObject(firstSelectedButton);
            disableAllScrollLists();
            return;
        }

        TransitionToPreviousScreen();
    }

    public void setArenaScrollActive()
    {
    }

    public void setBlueCarsScrollActive()
    {
    }

    public void setBlueHelmetsScrollActive()
    {
    }

    public void setRedCarsScrollActive()
    {
    }

    public void setRedHelmetsScrollActive()
    {
    }

    public void positionEnableScrolllistButtons()
    {
        GameManager gman = SingletonBase<GameManager>.Instance;

        Vector2 activeAreaCoordinates = new Vector2(-0.5f, -4.5f);
    }

    #endregion //unused Apple TV code


    #region scroll list methods

    /// <summary>
    /// All five views get the same four steps: touch and input control off, touch allowed from
    /// anywhere, and any touches in progress cancelled so no drag keeps scrolling.
    /// </summary>
    public void disableAllScrollLists()
    {
        ScrollViewBehavior svb = scrollViewCarsBlue.GetComponent<ScrollViewBehavior>();
        svb.touchEnabled = false;
        svb.inputControlEnabled = false;
        svb.allowTouchFromAnywhere = true;
        svb.CancelAllTouches();

        ScrollViewBehavior svr = scrollViewCarsRed.GetComponent<ScrollViewBehavior>();
        svr.touchEnabled = false;
        svr.inputControlEnabled = false;
        svr.allowTouchFromAnywhere = true;
        svr.CancelAllTouches();

        ScrollViewBehavior svhb = scrollViewHelmetsBlue.GetComponent<ScrollViewBehavior>();
        svhb.touchEnabled = false;
        svhb.inputControlEnabled = false;
        svhb.allowTouchFromAnywhere = true;
        svhb.CancelAllTouches();

        ScrollViewBehavior svhr = scrollViewHelmetsRed.GetComponent<ScrollViewBehavior>();
        svhr.touchEnabled = false;
        svhr.inputControlEnabled = false;
        svhr.allowTouchFromAnywhere = true;
        svhr.CancelAllTouches();

        ScrollViewBehavior sva = scrollViewArenas.GetComponent<ScrollViewBehavior>();
        sva.touchEnabled = false;
        sva.inputControlEnabled = false;
        sva.allowTouchFromAnywhere = true;
        sva.CancelAllTouches();
    }

    #endregion //scroll list methods


    public void OnClickPlay()
    {
        
        SingletonBase<GameManager>.Instance.matchSettings.gameMode = SingletonBase<GameManager>.Instance.selectedGameMode;
        // The music change and the reset of both football scores happen before any check, so they
        // take effect even when the start is refused further down.
        SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);

        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;


        // if all scroll views have selected items 
        if (scrollViewArenas.GetComponent<ArenaScrollView>().UnlockedItemSelected && scrollViewCarsBlue.GetComponent<CarScrollView>().UnlockedItemSelected && scrollViewCarsRed.GetComponent<CarScrollView>().UnlockedItemSelected
            && scrollViewHelmetsBlue.GetComponent<HelmetScrollView>().UnlockedItemSelected && scrollViewHelmetsRed.GetComponent<HelmetScrollView>().UnlockedItemSelected)
        {
            // Only player one's car and the level are checked against PlayerData's open lists, and
            // an id of 0 skips the lookup. Example: p1Car 3 passes only if openCarIds contains 3.
            if (_gman.matchSettings.p1Car == 0 || _gman.PlayerData.openCarIds.Contains(_gman.matchSettings.p1Car))
            {
                if (_gman.matchSettings.level == 0 || _gman.PlayerData.openLevelIds.Contains(_gman.matchSettings.level))
                {
                    // Clearing the current mission marks this as a free match started from the
                    // menu and not a mission attempt.
                    SingletonBase<GameManager>.Instance.currentMission = null;

                    var p1Car = _gman.matchSettings.p1Car;
                    var p2Car = _gman.matchSettings.p2Car;
                    var level = _gman.matchSettings.level;
                    // An AI player two means a one-player game. Under it, only KOTH and Classic
                    // send analytics, so any other mode starts with no event; the two-player
                    // branch always reports as Classic.
                    if (_gman.matchSettings.p2AIOn)
                    {
                        // report 1p game start to game analytics and flurry
                        if (_gman.matchSettings.gameMode == Utils.GameMode.Koth)
                        {
                            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Game", "Started", "1P KOTH", "From menu" });
                            AnalyticsController.FlurryEvent("1P_KOTH_STARTED_P", new Dictionary<string, string>
                            {
                                {"p1Car", p1Car.ToString()},
                                {"level", level.ToString()},
                                {"from", "menu"},
                            });
                        }
                        else if (_gman.matchSettings.gameMode == Utils.GameMode.Classic)
                        {
                            AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Game", "Started", "1P Classic", "From menu" });
                            AnalyticsController.FlurryEvent("1P_MATCH_STARTED_P", new Dictionary<string, string>
                            {
                                {"p1Car", p1Car.ToString()},
                                {"level", level.ToString()},
                                {"from", "menu"},
                            });
                        }

                    }
                    else
                    {
                        // report game 2 player game start to analytics
                        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Game", "Started", "2P Classic", "From menu" });
                        AnalyticsController.FlurryEvent("2P_MATCH_STARTED_P", new Dictionary<string, string>
                        {
                            {"p1Car", p1Car.ToString()},
                            {"p2Car", p2Car.ToString()},
                            {"level", level.ToString()},
                            {"from", "menu"},
                        });
                    }

                    // Demo mode is switched off before the load, so the Game scene starts a real
                    // match.
                    _gman.matchSettings.demoMode = false;
                    // LoadScene without async finishes loading on the next frame, so the scene
                    // state set after this call is already in place when the Game scene starts.
                    SceneManager.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;
                    return;
                }
            }
        }

        // Reached when any view lacks an unlocked selection or when the car or level check fails;
        // nothing else is changed here.
        UnityEngine.Debug.Log("Not selected playable car / helmet / arena");

    }

    /// <summary>
    /// Calls to this method are compiled away when the DEBUG symbol is not defined. The random
    /// mirror flag stays set even if OnClickPlay then refuses to start.
    /// </summary>
    [Conditional("DEBUG")]
    public void PlayRandomMirrorMatch()
    {
        // turn on random arena / char combos
        _gman.randomMirrorMatchesOn = true;

        OnClickPlay();
    }

    public void SwapCarsToHelmets()
    {
        // Flipping first lets the branch below set up the state the toggle is entering.
        showCars = !showCars;

        if (showCars == true)
        {

            // A button's sprite state is a struct, so it is copied, edited and assigned back.
            // While cars are shown, the button carries helmet sprites as the way to switch to
            // helmets.
            var spriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            spriteState.pressedSprite = helmetDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = spriteState;
            chooseHelmetButton.GetComponent<UnityEngine.UI.Image>().sprite = helmetUpImage;
            scrollViewCarsBlue.SetActive(true);
            scrollViewCarsRed.SetActive(true);
            scrollViewHelmetsBlue.SetActive(false);
            scrollViewHelmetsRed.SetActive(false);
        }
        else
        {
            // While helmets are shown, the button carries car sprites and both helmet lists
            // replace the car lists.
            var spriteState = chooseHelmetButton.GetComponent<SoundButton>().spriteState;
            spriteState.pressedSprite = carDownImage;
            chooseHelmetButton.GetComponent<SoundButton>().spriteState = spriteState;
            chooseHelmetButton.GetComponent<UnityEngine.UI.Image>().sprite = carUpImage;
            scrollViewCarsBlue.SetActive(false);
            scrollViewCarsRed.SetActive(false);
            scrollViewHelmetsBlue.SetActive(true);
            scrollViewHelmetsRed.SetActive(true);
        }
    }

    #endregion //unity methods

}
