/*
 * Runs the title screen. On start it caches each named window, wires the main-menu buttons, starts
 * the menu music and a fade, and leaves the splash screen active. Every frame it waits for a key
 * on the splash and steps the HUD camera toward desiredCameraPosition. It also advances the
 * integer menuState once the background Animator enters a named state, then feeds menuState back
 * to that Animator. Collections are reached by a camera pan; options, extras, level select and
 * controller assignment instead hide the main menu and set menuState to 10, which no switch
 * handles. Starting play, deleting data and quitting each fade the screen before loading a scene
 * or exiting.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : GameUI
{
    // Window link names
    public const string SPLASH_SCREEN = "SplashScreen";
    /// <summary>
    /// Each name must match a window's name, since these are passed to GetWindow and OpenWindow.
    /// </summary>
    public const string MAIN_MENU = "MenuWindow";
    public const string CREDITS_MENU = "CreditsWindow";
    public const string EXTRAS_MENU = "ExtrasWindow";
    public const string DELETE_DATA_PROMPT = "DeleteDataWindow";
    public const string SELECT_STAGE_WINDOW = "LevelSelectWindow";
    public const string COLLECTION_WINDOW = "CollectionsWindow";
    public const string COLLECTION_ART_WINDOW = "CollectionsArtWindow";
    public const string COLLECTION_MUSIC_WINDOW = "CollectionsMusicWindow";
    public const string ART_VIEWER_WINDOW = "ArtViewerWindow";
    public const string INPUT_ASSIGN = "InputAssignmentWindow";
    public const string OPTIONS_WINDOW = "OptionsWindow";
    public const string INPUT_OPTIONS_WINDOW = "OptionsInputWindow";
    public const string VIDEO_OPTIONS_WINDOW = "OptionsVideoWindow";
    public const string AUDIO_OPTIONS_WINDOW = "OptionsAudioWindow";
    public const string BACKGROUND_WINDOW = "MenuBackground";

    private const string BACK_BUTTON = "BackButton";
    private const string QUIT_BUTTON = "QuitButton";

    // Window references
    public IWindow splashWindow;
    public IWindow mainWindow;
    public IWindow creditsWindow;
    public IWindow extrasWindow;
    public IWindow levelSelectWindow;
    public IWindow inputAssignWindow;
    public IWindow collectionsWindow;
    public IWindow collectionArtWindow;
    public IWindow collectionMusicWindow;
    public IWindow artViewerWindow;
    public IWindow backgroundWindow;
    public IWindow optionsWindow;
    public IWindow optionsInputWindow;
    public IWindow optionsAudioWindow;
    public IWindow optionsVideoWindow;
    public IWindow deleteDataWindow;

    /// <summary>
    /// Looked up with a literal name rather than one of the constants.
    /// </summary>
    public IWindow controlBindWindow;


    Transform hudCamera;
    /// <summary>
    /// Used as a speed in units per second, not a duration. At its default of 2, the 13-unit drop
    /// from the splash to the main menu takes 6.5 seconds.
    /// </summary>
    public float cameraPanTime = 2f;
    public Vector3 desiredCameraPosition = new Vector3(1000f, 1000f, 1000f);
    /// <summary>
    /// False while the camera is moving. It blocks the splash key press and the Escape quit prompt.
    /// </summary>
    bool finishedPan = true;

    public Vector3 mainMenuPosition;
    public Vector3 collectionsPosition;

    public bool useLevelSelect;
    public GameObject anyButton;
    /// <summary>
    /// 0 splash idle, 1 splash to main, 2 main menu, 3 main to collections, 4 collections, 5
    /// collections to main, -1 main to splash, 10 another window opened from the main menu.
    /// </summary>
    public int menuState;
    /// <summary>
    /// Only ever SPLASH_SCREEN or MAIN_MENU here. It decides whether a key press leaves the splash
    /// and whether Escape may quit.
    /// </summary>
    string activeWindowName;

    public static class MenuState
    {
        public const int TextInput = 6;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        GameObject bgMusic = Resources.Load("Prefabs/Music/MenuMusic") as GameObject;
        MusicPlayer.PlayMusic(bgMusic, 0f);
        // Needs a scene object named exactly "HUD Camera".
        hudCamera = GameObject.Find("HUD Camera").transform;

        deleteDataWindow = GetWindow(DELETE_DATA_PROMPT);
        splashWindow = GetWindow(SPLASH_SCREEN);
        mainWindow = GetWindow(MAIN_MENU);
        creditsWindow = GetWindow(CREDITS_MENU);
        extrasWindow = GetWindow(EXTRAS_MENU);
        levelSelectWindow = GetWindow(SELECT_STAGE_WINDOW);
        inputAssignWindow = GetWindow(INPUT_ASSIGN);
        collectionsWindow = GetWindow(COLLECTION_WINDOW);
        collectionArtWindow = GetWindow(COLLECTION_ART_WINDOW);
        collectionMusicWindow = GetWindow(COLLECTION_MUSIC_WINDOW);
        artViewerWindow = GetWindow(ART_VIEWER_WINDOW);
        optionsWindow = GetWindow(OPTIONS_WINDOW);
        optionsInputWindow = GetWindow(INPUT_OPTIONS_WINDOW);
        optionsVideoWindow = GetWindow(VIDEO_OPTIONS_WINDOW);
        optionsAudioWindow = GetWindow(AUDIO_OPTIONS_WINDOW);
        controlBindWindow = GetWindow("ControlPrompt");
        backgroundWindow = GetWindow(BACKGROUND_WINDOW);

        // Runs after the lookups, since it adds listeners to mainWindow.
        SetupMainMenu();
        activeWindow = splashWindow;
        activeWindowName = SPLASH_SCREEN;

        GameInfo.Load();

        StartCoroutine(DoFadeIn());
    }

    IEnumerator DoFadeIn()
    {
        // Waits until at least a tenth of a second of frame time has passed before starting the
        // fade.
        float durationTimer = 0f;
        while (durationTimer < .1f)
        {
            durationTimer += Time.deltaTime;
            yield return null;
        }
        ScreenFader.FadeScreen(Color.white, 1f);
        yield return null;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // if waiting on any input
        if (activeWindowName == SPLASH_SCREEN)
        {
            // Needs a key pressed this frame, the MomoBig Animator in its "done" state, and no pan
            // in progress.
            if (Input.anyKeyDown && SplashAnimFinished() && finishedPan)
            {
                Transition_SplashToMain();
            }
        }

        // finishedPan turns false only inside MoveHUDCamera, so OnCameraMoveFinish runs once per
        // pan, on the first frame the camera sits on its target.
        if (hudCamera.position != desiredCameraPosition)
            MoveHUDCamera();
        else if (!finishedPan)
        {
            finishedPan = true;
            OnCameraMoveFinish();
        }

        // Transitional states move on only when layer 0 of the background Animator has entered the
        // matching state.
        switch (menuState)
        {
            case 0://Idle
                break;

            case 1://Splash to Main start
                if (BackgroundAnimFinished("Main"))
                {
                    HideSplash();
                    ChangeMenuState(2);
                }
                break;
            case 2://Main Menu
                break;

            case 3://Main to Collections
                if (BackgroundAnimFinished("Collections") && menuState != 4)
                {
                    ChangeMenuState(4);
                }
                break;

            case 4://Collection screen
                break;

            case 5://Collections to main
                if (BackgroundAnimFinished("Main"))
                {
                    ChangeMenuState(2);
                }
                break;

            case -1://Main to splash
                if (BackgroundAnimFinished("Splash"))
                {
                    ChangeMenuState(0);
                }
                break;
        }

        if (backgroundWindow.windowIsSetup)
        {
            // The background Animator receives menuState every frame as its MenuState integer.
            backgroundWindow.gameObject.GetComponent<Animator>().SetInteger("MenuState", menuState);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Quitting by Escape needs an idle camera, the main menu name and state 2. QuitGame
            // sets state 10, so further presses do not stack another prompt.
            if (finishedPan)
            {
                if (activeWindowName == MAIN_MENU)
                {
                    if (menuState == 2)
                        QuitGame();
                }
            }
        }
    }

    bool MainMenuOpen()
    {
        if (IsWindowOpen(MAIN_MENU))
            return activeWindow == mainWindow;
        return false;

    }

    /// <summary>
    /// Runs the side effects of the state just entered: 0 re-enables anyButton's renderer and 4
    /// opens the collections window.
    /// </summary>
    void OnChangeMenuState()
    {
        switch (menuState)
        {
            case 0://Idle
                anyButton.renderer.enabled = true;
                break;

            case 1://Splash to Main start
                break;
            case 2://Main Menu
                break;

            case 3://Main to Collections
                break;

            case 4://Collection screen
                OpenWindow(COLLECTION_WINDOW);
                break;

            case 5://Collections to main
                break;
        }

        // Entering any state other than 0, 2 or 4 through ChangeMenuState clears activeWindow, so
        // no window is active during transitions.
        if (menuState != 4 && menuState != 2 && menuState != 0)
        {
            activeWindow = null;
        }
    }

    /// <summary>
    /// Only this path runs OnChangeMenuState. The direct writes of 10 elsewhere skip it.
    /// </summary>
    public void ChangeMenuState(int p)
    {
        menuState = p;
        OnChangeMenuState();
    }

    void SetupMainMenu()
    {
        // The first run stores LevelSelectUnlocked as false and writes it to disk.
        if (!SaveManager.HasData("LevelSelectUnlocked"))
        {
            SaveManager.Save("LevelSelectUnlocked", false);
            SaveManager.WriteToDisk();
        }

        //do button setup
        mainWindow.AddButtonListener("OnePlayerButton", delegate
        {
            // levelSelectUnlocked is read when the button is pressed, not when the listener is
            // added.
            StartGame(1, GameInfo.levelSelectUnlocked);
        }, HitPhase.up);
        mainWindow.AddButtonListener("TwoPlayerButton", delegate
        {
            StartGame(2, GameInfo.levelSelectUnlocked);
        }, HitPhase.up);
        mainWindow.AddButtonListener("CollectionsButton", OpenCollectionsMenu, HitPhase.up);
        mainWindow.AddButtonListener("OptionsButton", OpenOptionsMenu, HitPhase.up);
        // CreditsButton is bound to OpenDeletePopup, the prompt whose yes answer runs KillData.
        mainWindow.AddButtonListener("CreditsButton", OpenDeletePopup, HitPhase.up);
        mainWindow.AddButtonListener("ExtrasButton", OpenExtrasMenu, HitPhase.up);
        mainWindow.AddButtonListener(QUIT_BUTTON, QuitGame, HitPhase.up);
    }

    /// <summary>
    /// With level select, the player count is handed to the level select window instead of starting
    /// play; without it, two players go to the controller assignment window first.
    /// </summary>
    void StartGame(int playerAmount, bool wantsLevelSelect)
    {
        if (wantsLevelSelect)
        {
            HideMainMenu();
            menuState = 10;
            OpenWindow(SELECT_STAGE_WINDOW);
            // The level select window becomes active and receives the player count as its mode
            // after it is opened.
            activeWindow = levelSelectWindow;
            ((LevelSelectWindow)levelSelectWindow).mode = playerAmount;
        }
        else if (playerAmount == 2)
        {
            // Two players first claim their controllers; the window takes input itself once both
            // have, and its Ready starts the game.
            HideMainMenu();
            menuState = 10;
            activeWindow = null;
            OpenWindow(INPUT_ASSIGN);
            ((InputAssignWindow)inputAssignWindow).SetNumPlayers(playerAmount);
        }
        else
        {
            // The byte cast selects the one-argument overload, which starts play directly.
            StartGame((byte)playerAmount);
        }
    }

    /// <summary>
    /// Moves one axis per frame at cameraPanTime units per second: Y while the camera's X is at or
    /// below the target X, otherwise X. From (1000, 987) to the collections spot (1013.5, 980), Y
    /// first drops to 980 and then X climbs to 1013.5. MoveTowards never overshoots, so the camera
    /// lands exactly on the target and the equality checks end the pan.
    /// </summary>
    void MoveHUDCamera()
    {
        // Set on every call, so Update knows a pan is underway.
        finishedPan = false;
        if (hudCamera.position == desiredCameraPosition) return;
        float updatedX = hudCamera.position.x;
        float updatedY = hudCamera.position.y;

        if (hudCamera.position.y != desiredCameraPosition.y &&
            (hudCamera.position.x == desiredCameraPosition.x || hudCamera.position.x < desiredCameraPosition.x))
        {
            updatedY = Mathf.MoveTowards(hudCamera.position.y, desiredCameraPosition.y, cameraPanTime * Time.deltaTime);
        }
        else if (hudCamera.position.x != desiredCameraPosition.x)
        {
            updatedX = Mathf.MoveTowards(hudCamera.position.x, desiredCameraPosition.x, cameraPanTime * Time.deltaTime);
        }

        if (hudCamera.position != desiredCameraPosition)
        {
            // Z is always put back to 1000.
            hudCamera.position = new Vector3(updatedX, updatedY, 1000f);
        }
    }

    /// <summary>
    /// Reacts to a finished pan according to the current state: 1, 2 and 5 show the main menu, and
    /// 4 makes the collections window active.
    /// </summary>
    void OnCameraMoveFinish()
    {
        switch (menuState)
        {
            case 1://Splash
                ShowMainMenu();
                break;
            case 2://Main menu
                ShowMainMenu();
                break;

            case 4://Collection
                activeWindow = collectionsWindow;
                break;

            case 5://Collections to main
                ShowMainMenu();
                break;
        }
    }

    void SkipCameraMove()
    {
        // On the next Update the camera is already on target, and if a pan had begun,
        // OnCameraMoveFinish runs.
        hudCamera.position = desiredCameraPosition;
    }

    bool SplashAnimFinished()
    {
        // Reads layer 0 of the Animator on the background window's MomoBig child.
        Animator animator = backgroundWindow.gameObject.transform.FindChild("MomoBig").GetComponent<Animator>();
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("done"))
            return true;
        return false;
    }

    bool SplashToMainFinished()
    {
        Animator animator = backgroundWindow.gameObject.GetComponent<Animator>();
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Splash_to_Main"))
            return true;
        return false;
    }

    /// <summary>
    /// True as soon as layer 0 is in the named state, even while that state's clip is still
    /// playing.
    /// </summary>
    bool BackgroundAnimFinished(string stateName)
    {
        Animator animator = backgroundWindow.gameObject.GetComponent<Animator>();
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
            return true;
        return false;
    }

    /// <summary>
    /// Fires MomoBig's "Finished" trigger, plays the start sound, hides anyButton's renderer and
    /// enters state 1.
    /// </summary>
    void Transition_SplashToMain()
    {
        Animator momoAnimator = backgroundWindow.gameObject.transform.FindChild("MomoBig").GetComponent<Animator>();
        momoAnimator.SetTrigger("Finished");
        SoundPlayer.PlaySound("Menu_PressStart");
        anyButton.renderer.enabled = false;
        ChangeMenuState(1);
    }

    void Transition_MainToCollections()
    {
        ChangeMenuState(3);
    }

    void Transition_CollectionsToMain()
    {
        ChangeMenuState(5);
    }

    void HideSplash()
    {
        activeWindowName = MAIN_MENU;
        // Moves the camera target 13 units below the splash position. Update pans there, and when
        // the pan ends the main menu is shown.
        desiredCameraPosition = new Vector3(1000f, 987f, 1000f);
    }

    void HideMainMenu()
    {
        HideWindow(MAIN_MENU);
    }

    public void ShowMainMenu()
    {
        // Any other active window is closed first, so only the main menu stays active.
        if (activeWindow != mainWindow && activeWindow != null)
            activeWindow.CloseWindow();
        // Written directly, so OnChangeMenuState does not run here.
        if (menuState != 2) menuState = 2;
        activeWindow = mainWindow;
        OpenWindow(MAIN_MENU);

        // Rebuilds the main menu's button navigation. Every button fetched here except
        // TwoPlayerButton must exist.
        IButton playButton1 = mainWindow.GetButton("OnePlayerButton") as IButton;
        IButton playButton2 = mainWindow.GetButton("TwoPlayerButton") as IButton;
        IButton collectionsButton = mainWindow.GetButton("CollectionsButton") as IButton;
        IButton optionsButton = mainWindow.GetButton("OptionsButton") as IButton;
        IButton creditsButton = mainWindow.GetButton("CreditsButton") as IButton;
        IButton extrasButton = mainWindow.GetButton("ExtrasButton") as IButton;
        IButton quitButton = mainWindow.GetButton(QUIT_BUTTON) as IButton;

        playButton1.map.down = optionsButton;
        playButton1.map.left = null;
        playButton1.map.right = null;

        // One-player's up link is set only when there is no two-player button.
        if (playButton2 == null)
            playButton1.map.up = collectionsButton;

        if (playButton2 != null)
        {
            playButton2.map.left = null;
            playButton2.map.right = null;
        }

        collectionsButton.map.left = null;
        collectionsButton.map.right = null;
        collectionsButton.map.up = optionsButton;

        quitButton.map.up = playButton1;
        optionsButton.map.up = playButton1;

        extrasButton.map.up = playButton1;
        creditsButton.map.up = playButton1;
    }

    void StartGame(byte playerAmount)
    {
        // Cleared first, so no menu window stays active during the fade and load.
        activeWindow = null;

        SoundPlayer.PlaySound("Menu_PressStart");
        Color square = Color.white;
        square.a = 0f;
        // Adds one art entry and one music entry to the player's collections before play begins.
        GameCollection.AddCollection(GameCollection.CollectionType.Art, "C21_COMIC001");
        GameCollection.AddCollection(GameCollection.CollectionType.Music, "M21");
        // The callback puts the controller in the loader state, stores the player count as the
        // game mode, then loads the IntroComic scene one second later.
        ScreenFader.FadeScreen(square, 1f, delegate
        {
            // start game
            UIController.current.SetState(GameState.Loader);

            GameInfo.SetCurrentMode(playerAmount);

            float waitTime = 1f;
            Timer.CreateTimer(waitTime, delegate
            {
                Application.LoadLevel("IntroComic");
            });
        });
    }

    void OpenOptionsMenu()
    {
        HideMainMenu();
        menuState = 10;
        // Literal name equal to OPTIONS_WINDOW.
        OpenWindow("OptionsWindow");
        activeWindow = optionsWindow;
    }

    void OpenExtrasMenu()
    {
        HideMainMenu();
        menuState = 10;
        OpenWindow("ExtrasWindow");
        activeWindow = extrasWindow;
    }

    void OpenCollectionsMenu()
    {
        // ChangeMenuState(3) clears activeWindow. Update moves to state 4 once the background
        // reaches "Collections", and the camera target becomes (1013.5, 980).
        ChangeMenuState(3);
        HideMainMenu();
        desiredCameraPosition = new Vector3(1013.5f, 980f, 1000f);
    }

    void OpenDeletePopup()
    {
        HideMainMenu();
        menuState = 10;
        UIPopupWindow window = PopupUtilities.OpenYesNoPrompt("$MenuDeleteData", KillData);
        window.hasClose = false;
    }

    void KillData()
    {
        activeWindow.gameWindowIsOpen = false;
        activeWindow = null;
        // Wipes saved data, input bindings and achievements and restores default controls. It then
        // saves level select as locked, with 4 tokens and 0 credits, before the scene reset.
        SaveManager.Clear();
        cInput.Clear();
        AchievementManager.Reset();
        MomoInput.InitDefaults();

        GameInfo.levelSelectUnlocked = false;
        GameInfo.SetTokensAndCredits(4, 0);
        GameInfo.Save();

        StartCoroutine(DoKillData());
    }

    IEnumerator DoKillData()
    {
        Color square = Color.white;
        square.a = 0f;
        MusicPlayer.GetMusic().FadeOut(1f, true);
        ScreenFader.FadeScreen(square, 2f);
        SoundPlayer.PlaySound("menu_hugeexplosion");

        float durationTimer = 0f;
        // Waits five seconds of frame time for the fades and the explosion sound, then destroys
        // the UIController's GameObject and loads the Splash scene.
        while (durationTimer < 5f)
        {
            durationTimer += Time.deltaTime;
            yield return null;
        }

        Destroy(UIController.current.gameObject);
        Application.LoadLevel("Splash");
        yield return null;
    }

    public void ReturnToSplash()
    {
        // Reverses the main-menu setup. The splash opens, state -1 waits for the background's
        // "Splash" state before returning to 0, and the camera target goes back to (1000, 1000,
        // 1000).
        HideWindow(MAIN_MENU);
        OpenWindow(SPLASH_SCREEN);
        activeWindow = splashWindow;
        ChangeMenuState(-1);
        desiredCameraPosition = Vector3.one * 1000f;
        activeWindowName = SPLASH_SCREEN;
    }

    //Main Menu Buttons///
    void QuitGame()
    {
        // State 10 is written directly, so OnChangeMenuState does not run.
        menuState = 10;
        PopupUtilities.OpenYesNoPrompt("$PromptExitGame", RunQuit);
    }

    /// <summary>
    /// Hides the main menu and clears activeWindow and GameUI.instance. It then fades with black at
    /// zero alpha over 2 seconds and quits in the fade's callback.
    /// </summary>
    void RunQuit()
    {
        mainWindow.gameObject.SetActive(false);
        activeWindow = null;
        GameUI.instance = null;

        Color square = Color.black;
        square.a = 0f;
        ScreenFader.FadeScreen(square, 2f, delegate
        {
            Application.Quit();
        });
    }
}
