/*
 * Pre-game screen where each player claims an input device in turn before the game starts.
 * OnUpdate scans for player one, then player two, and once both have a device it enables the ready
 * button once. The ready button unlocks two collection entries, fades the screen and loads the
 * intro comic scene. Claimed devices are kept in taken so two players cannot hold the same one,
 * and cancelling steps back one stage.
 */
using UnityEngine;
using System.Linq;
using System;

public class InputAssignWindow : SubMenuWindow
{

    const string CONFIRM = "PRESS CONFIRM";
    const string READY = "READY!";

    private int numPlayers = 1;
    public UITextField[] textfields;
    public Animator[] animators;

    private bool[] playersReady = new bool[2];
    /// <summary>
    /// 999 marks a free slot. An assigned slot holds a joystick number from 1 to 5, or 255.
    /// </summary>
    private int[] taken = new int[2] { 999, 999 };
    private bool readyToDeploy = false;


    public InputAssignWindow() { }

    public override void OnOpen()
    {
        base.OnOpen();
        AddButtonListener("ReadyButton", ConfirmBeginGame, HitPhase.up);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Cancel during player one's turn leaves the window. During player two's turn it only
        // frees player one, which sends the flow back one step.
        if (!playersReady[0])
        {
            ScanForInput(Players.One);
            if (MomoInput.GetCancel())
            {
                GameUI.instance.activeWindow = this;
                Cancel();
            }
        }
        else if (!playersReady[1])
        {
            ScanForInput(Players.Two);
            if (MomoInput.GetCancel())
            {
                UnAssignPlayer(0);
            }
        }
        else if (!readyToDeploy)
        {
            // Runs a single time after both players are ready: the ready button becomes the active
            // button, and from here Cancel is ignored.
            readyToDeploy = true;

            GameUI.instance.activeWindow = this;

            activeButton = GetButton("ReadyButton") as IButton;
            activeButton.SetMode(ButtonModes.Up);
        }
    }

    private bool PlayersReady()
    {
        for (int i = 0; i < playersReady.Length; i++)
        {
            if (!playersReady[i])
                return false;
        }
        return true;
    }

    private void ScanForInput(Players player)
    {
        if (Input.anyKeyDown && !MomoInput.GetCancel())
        {
            // This frame's keys arrive as one newline-separated string. Scanning stops at the
            // first empty or space-led entry, and the first entry naming Joystick1 to Joystick5
            // decides the controller.
            string[] keys = MomoInput.GetAllKeysThisFrame().Split('\n');
            int controllerNumber = 0;


            if (keys.Length == 0)
                return;

            for (int i = 0; i < keys.Length; i++)
            {
                if (string.IsNullOrEmpty(keys[i]) || keys[i].StartsWith(" ") || keys[i].StartsWith(('\n').ToString()))
                    break;
                for (int j = 1; j < 6; j++)
                {
                    if (keys[i].Length > 3 && keys[i].Contains("Joystick" + j))
                    {
                        controllerNumber = j;
                        break;
                    }
                }
                if (controllerNumber > 0)
                    break;
            }

            // When no joystick name matched, the input is recorded as 255.
            if (controllerNumber == 0)
                controllerNumber = 255;


            // A device already held by either player is ignored. With taken {2, 999}, another
            // press on Joystick2 does nothing, while a 255 press is accepted.
            foreach (int int1 in taken)
            {
                if (controllerNumber == int1)
                    return;
            }

            print("Input is " + controllerNumber);

            int playerEnum = (int)player;

            // The Players value cast to int indexes playerControls, taken and playersReady alike.
            MomoInput.playerControls[playerEnum].AssignInput(controllerNumber, player, true);
            taken[playerEnum] = controllerNumber;
            playersReady[playerEnum] = true;
            OnAssignPlayer(playerEnum);
        }
    }


    private void UnAssignPlayer(int playerEnum)
    {
        playersReady[playerEnum] = false;
        OnUnAssignPlayer(playerEnum);
    }

    private void OnAssignPlayer(int i)
    {
        animators[i].SetBool("Ready", true);
        textfields[i].SetValue(READY);
    }

    private void OnUnAssignPlayer(int i)
    {
        animators[i].SetBool("Ready", false);
        textfields[i].SetValue(CONFIRM);
        // Freeing the slot lets the same device be claimed again.
        taken[i] = 999;
    }

    private void ConfirmBeginGame()
    {
        // numPlayers stays 1 unless SetNumPlayers changed it.
        StartGame((byte)numPlayers);
    }

    public override void OnClose()
    {
        base.OnClose();
        ClearButtonListeners("ReadyButton", HitPhase.up);
    }

    public override void Cancel()
    {
        if (readyToDeploy)
            return;
        base.Cancel();
    }

    public void SetNumPlayers(int i)
    {
        numPlayers = i;
    }

    private void StartGame(byte numPlayers)
    {
        // Clearing activeWindow leaves no menu window active during the transition.
        mainMenu.activeWindow = null;

        SoundPlayer.PlaySound("Menu_PressStart");

        Color c = Color.white;
        c.a = 0;

        // Starting a game always unlocks these art and music collection entries.
        GameCollection.AddCollection(GameCollection.CollectionType.Art, "C21_COMIC001");
        GameCollection.AddCollection(GameCollection.CollectionType.Music, "M21");

        // FadeScreen gets white at zero alpha over 1 second. Its callback switches the UI state to
        // Loader, stores the player count as the current mode and loads the IntroComic scene one
        // second later.
        ScreenFader.FadeScreen(c, 1f, delegate
        {
            UIController.current.SetState(GameState.Loader);
            GameInfo.SetCurrentMode(numPlayers);
            Timer.CreateTimer(1f, delegate
            {
                Application.LoadLevel("IntroComic");
            });
        });

    }

}
