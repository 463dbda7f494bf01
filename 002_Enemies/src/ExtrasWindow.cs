/*
 * Extras menu with a comic button and a staff roll button. Each open rewires controller navigation
 * between these two and the back button. The comic button asks a yes/no question before opening an
 * external page, and the staff roll switches to the credits window as the active window.
 */
using UnityEngine;

public class ExtrasWindow : SubMenuWindow
{

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public override void OnOpen()
    {
        base.OnOpen();

        IButton comicButton = GetButton("ComicButton") as IButton;
        IButton staffButton = GetButton("StaffRollButton") as IButton;
        IButton backButton = GetButton("BackButton") as IButton;

        // The back button moves up to the staff roll and down to the comic button. Both of those
        // lead back to it and have no left or right neighbour.
        comicButton.map.up = backButton;
        backButton.map.down = comicButton;
        comicButton.map.left = null;
        comicButton.map.right = null;
        staffButton.map.left = null;
        staffButton.map.right = null;
        staffButton.map.down = backButton;
        backButton.map.up = staffButton;


        AddButtonListener("ComicButton", OnComicButtonListener, HitPhase.up);
        AddButtonListener("StaffRollButton", OpenStaffRoll, HitPhase.up);
    }

    private void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    private void OpenMomoJP()
    {
        OpenURL("http://comic-site.example/");
    }

    private void OpenStaffRoll()
    {
        // The credits window becomes active before this window closes.
        mainMenu.OpenWindow(mainMenu.creditsWindow.ID);
        mainMenu.activeWindow = mainMenu.creditsWindow;
        CloseWindow();
    }

    public override void OnClose()
    {
        base.OnClose();
        // Clearing listeners on buttons never registered here is harmless.
        ClearButtonListeners("TwitterButton", HitPhase.up);
        ClearButtonListeners("FacebookButton", HitPhase.up);
        ClearButtonListeners("ShiftyButton", HitPhase.up);
        ClearButtonListeners("ComicButton", HitPhase.up);
        ClearButtonListeners("StaffRollButton", HitPhase.up);
    }

    private void OnComicButtonListener()
    {
        PopupUtilities.OpenYesNoPrompt("$MenuShifty", OpenMomoJP);
        (GetButton("ComicButton") as UIButton).SetMode(ButtonModes.Up);
    }


}
