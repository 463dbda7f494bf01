/*
 * Shows a fixed list of twenty bonus comic pages taken from the bonus array instead of saved
 * collection data. Every panel is built as available. The chosen page opens in the art viewer from
 * Resources under Collections/special.
 */
using UnityEngine;

public class CollectionsNVidiaWindow : SubCollectionsWindow
{
    ArtViewerWindow artWindow;

    string[] bonus =
    {
        "ncomic_01", "ncomic_02", "ncomic_03", "ncomic_04", "ncomic_05", "ncomic_06", "ncomic_07", "ncomic_08", "ncomic_09",
        "ncomic_10", "ncomic_11", "ncomic_12", "ncomic_13", "ncomic_14", "ncomic_15", "ncomic_16", "ncomic_17", "ncomic_18", "ncomic_19", "ncomic_20"
    };

    protected override void OnAwake()
    {
        // checkAvailability and collections are assigned before base.OnAwake, and
        // collectionsInDataFiles after it, so the bonus array replaces whatever the base setup
        // loads.
        checkAvailability = false;
        collections = collectionsInDataFiles;
        base.OnAwake();
        collectionsInDataFiles = bonus;
    }

    protected override void OnStart()
    {
        if (optionWindow)
            return;

        base.OnStart();

        // Both lists are set to the bonus array again after base.OnStart, so the panels are built
        // from it.
        collectionsInDataFiles = bonus;
        collections = collectionsInDataFiles;
        PopulateCollectionWindow();
        UpdatePanelPositions();
    }

    public override void OnOpen()
    {
        base.OnOpen();

        if (optionWindow) return;

        artWindow = menu.artViewerWindow as ArtViewerWindow;

        if (!optionWindow)
        {
            UpdatePanelPositions();
            UpdatePagePositions();
        }

        BuildButtonMap();
        SetActiveButton(activeButton);
    }

    public override GameObject BuildCollectionsPanel(string _fileName)
    {
        // New panels start at (1000, 1000, 1000) and are then parented under this window.
        Vector3 position = Vector3.one * 1000f;
        GameObject created = Instantiate(collectionsPanel, position, Quaternion.identity) as GameObject;

        UICollectionsPanel panel = created.GetComponent<UICollectionsPanel>();
        created.transform.parent = transform;
        collectionObjs.Add(created);

        // Availability is forced true, so every page's thumbnail is fetched as unlocked.
        panel.isAvailable = true;
        panel.UpdatePanelInfo(_fileName);

        Sprite image = GetCollectionThumb(_fileName, panel.isAvailable);
        panel.thumbSprite.sprite = image;

        // Button keys are "k" plus the page name, for example "kncomic_01".
        buttonMap.Add("k" + _fileName, created.GetComponent<UIButton>());
        AddButtonListener("k" + _fileName, delegate
        {
            // Uses the panel's targetAsset rather than _fileName. panel and created are captured
            // per call, so each button opens its own page.
            ActivatePanel(panel.targetAsset, created);
        }, HitPhase.up);

        return panel.gameObject;
    }

    public override void ActivatePanel(string fileName, GameObject obj)
    {
        base.ActivatePanel(fileName, obj);

        menu.activeWindow = menu.artViewerWindow;
        // Set before OpenWindow because the viewer loads imageName when it opens.
        artWindow.imageName = "Collections/special/" + fileName;
        menu.OpenWindow(MainMenu.ART_VIEWER_WINDOW);
        CloseWindow();
    }
}
