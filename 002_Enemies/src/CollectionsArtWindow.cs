/*
 * Lists the artwork recorded in the saved ArtCollection entry. When a panel is chosen, it passes
 * that file name to the art viewer, opens the viewer and closes itself.
 */
using UnityEngine;

public class CollectionsArtWindow : SubCollectionsWindow
{
    private ArtViewerWindow artWindow;

    protected override void OnAwake()
    {
        base.OnAwake();

        if (SaveManager.HasData("ArtCollection"))
            collectionsInDataFiles = GameCollection.UnpackCollection(SaveManager.Load("ArtCollection") as string);
    }

    protected override void OnStart()
    {
        if (optionWindow)
            return;

        base.OnStart();

        // Panels are built only when SetCollection accepts the master art list.
        if (SetCollection(masterCollection.ArtCollection))
        {
            PopulateCollectionWindow();
            UpdatePanelPositions();
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        if (optionWindow) return;

        // Cached here, so ActivatePanel relies on an earlier OnOpen.
        artWindow = menu.artViewerWindow as ArtViewerWindow;

        if (!optionWindow)
        {
            UpdatePanelPositions();
            UpdatePagePositions();
        }

        BuildButtonMap();
        SetActiveButton(activeButton);
    }

    public override void ActivatePanel(string fileName, GameObject obj)
    {
        base.ActivatePanel(fileName, obj);

        menu.activeWindow = menu.artViewerWindow;
        // Must be set before OpenWindow, because the viewer loads imageName in its own OnOpen.
        artWindow.imageName = "Collections/artwork/" + fileName;
        menu.OpenWindow(MainMenu.ART_VIEWER_WINDOW);
        CloseWindow();
    }
}
