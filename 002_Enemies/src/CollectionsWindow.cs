/*
 * Collections menu page that shows how many art and music entries are unlocked and sends its
 * buttons to the art, music or third collections sub-window. Opening it makes sure the shared menu
 * background is up, may start menu music, registers the button listeners and refreshes the counts.
 * Each route hides the background, marks the target window active and then closes this one.
 * OnClose reads that active window to decide whether the main menu changes state.
 */
using UnityEngine;

public class CollectionsWindow : SubMenuWindow
{
    public GameCollection gameCollection;
    public TextMesh artTextMesh;
    public TextMesh musicTextMesh;

    protected override void OnAwake()
    {
        // The third collections button is hidden on every wake; OnOpen still adds its listener
        // whenever GetButton returns it.
        GetButton("CollectionsNVidia").gameObject.SetActive(false);
        base.OnAwake();
    }

    public override void OnOpen()
    {
        base.OnOpen();
	
	IButton nvidiaButton = GetButton("CollectionsNVidia") as IButton;
	
        if (!mainMenu.IsWindowOpen("MenuBackground"))
        {
            mainMenu.OpenWindow("MenuBackground");
        }
        // Menu music starts only when SubCollectionsWindow.musicOpen is false and the previous
        // window was not MenuWindow.
        if (!SubCollectionsWindow.musicOpen)
        {
            if (gameUIs.lastWindowOpen != "MenuWindow")
            {
                MusicPlayer.PlayMusic(Resources.Load("Prefabs/Music/MenuMusic") as GameObject, 1f);
            }
        }

        gameUIs.activeWindow = this;


        AddButtonListener("CollectionsArt", OpenArtCollectionsWindow, HitPhase.up);
        AddButtonListener("CollectionsMusic", OpenMusicCollectionsWindow, HitPhase.up);
	
	if (nvidiaButton != null)
	{
	    AddButtonListener("CollectionsNVidia", OpenNVidiaCollectionsWindow, HitPhase.up);
	}
        
        UpdateText();
    }

    private void UpdateText()
    {
        // Each count reads as unlocked over total: 3 unlocked art entries with a Capacity of 20
        // shows "3/20". The total comes from the collection's Capacity and the unlocked count from
        // GetNumCollections.
        int artTotal = gameCollection.ArtCollection.Capacity;
        int musicTotal = gameCollection.MusicCollection.Capacity;
        int numArtPics = GameCollection.GetNumCollections(GameCollection.CollectionType.Art);
        int numMP3 = GameCollection.GetNumCollections(GameCollection.CollectionType.Music);
        string numArtStr = numArtPics + "/" + artTotal;
        string numMP3Str = numMP3 + "/" + musicTotal;
        artTextMesh.text = numArtStr;
        musicTextMesh.text = numMP3Str;
    }

    private void OpenArtCollectionsWindow()
    {
        if (!CheckOpen())
        {
            return;
        }
	
        mainMenu.OpenWindow("CollectionsArtWindow");
        mainMenu.HideWindow("MenuBackground");
        // activeWindow is set before CloseWindow, so the check in OnClose sees the destination
        // window rather than this one.
        mainMenu.activeWindow = mainMenu.collectionArtWindow;
        CloseWindow();
    }
    
    private void OpenNVidiaCollectionsWindow()
    {
        if (!CheckOpen())
        {
            return;
        }
	
        mainMenu.OpenWindow("CollectionsNVidiaWindow");
        mainMenu.HideWindow("MenuBackground");
        mainMenu.activeWindow = mainMenu.GetWindow("CollectionsNVidiaWindow");
        CloseWindow();
    }

    private void OpenMusicCollectionsWindow()
    {
        if (!CheckOpen())
        {
            return;
        }

        mainMenu.OpenWindow("CollectionsMusicWindow");
        mainMenu.HideWindow("MenuBackground");
        mainMenu.activeWindow = mainMenu.collectionMusicWindow;
        CloseWindow();
    }

    public override void OnClose() {
        base.OnClose();
        ClearButtonListeners("CollectionsArt", HitPhase.up);
        ClearButtonListeners("CollectionsMusic", HitPhase.up);
	
	// Leaving for any window that is not a SubCollectionsWindow sets main menu state 5. Moving
	// into a sub-collection keeps the current state.
	if (!(mainMenu.activeWindow is SubCollectionsWindow))
	{
	    mainMenu.ChangeMenuState(5);
	}
    }
}
