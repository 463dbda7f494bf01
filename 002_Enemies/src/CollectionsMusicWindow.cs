/*
 * Lists the music recorded in the saved MusicCollection entry and plays the chosen track through
 * MusicPlayer while this window stays open.
 */
using UnityEngine;

public class CollectionsMusicWindow : SubCollectionsWindow
{
    protected override void OnAwake()
    {
        base.OnAwake();

        if (SaveManager.HasData("MusicCollection"))
            collectionsInDataFiles = GameCollection.UnpackCollection(SaveManager.Load("MusicCollection") as string);
    }

    protected override void OnStart()
    {
        if (optionWindow)
            return;

        base.OnStart();

        // Panels are built only when SetCollection accepts the master music list.
        if (SetCollection(masterCollection.MusicCollection))
        {
            PopulateCollectionWindow();
            UpdatePanelPositions();
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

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
        musicOpen = true;

        // Loads the track prefab from Resources under Collections/music and hands it to
        // MusicPlayer.
        MusicPlayer.PlayMusic(Resources.Load("Collections/music/" + fileName) as GameObject, 0f);
    }
}
