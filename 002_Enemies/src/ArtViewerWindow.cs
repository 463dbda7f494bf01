/*
 * Shows one sprite, loaded from Resources at the path in imageName, and lets the player pan and
 * zoom it every frame with buttons and both sticks. The opener must set imageName before OnOpen
 * runs. Panning moves the sprite object inside limits that grow with its rendered size. Zooming
 * scales the ArtTransform child between 0.25 and 4. Cancelling closes the viewer and reopens the
 * window recorded as last open when it opened.
 */
using UnityEngine;

public class ArtViewerWindow : UIWindow
{
    MainMenu main;

    /// <summary>
    /// Pan speed per second. Each frame's step is also multiplied by the sprite's own local X
    /// scale.
    /// </summary>
    public float increment = .1f;
    public float zoomIncrement = .1f;

    public GameObject sprite;
    /// <summary>
    /// This child is scaled for zoom, while the sprite object itself is the one moved for panning.
    /// </summary>
    Transform spriteTransform;
    SpriteRenderer renderer;

    float mouse_X;
    float mouse_Y;

    public string imageName = string.Empty;

    public Sprite image;

    string previousWindow;

    /// <summary>
    /// True from each open until a frame with no key held, so a key still held from opening the
    /// viewer neither pans, zooms nor cancels.
    /// </summary>
    bool init = true;

    protected override void OnAwake()
    {
        base.OnAwake();
        spriteTransform = transform.FindChild("ArtTransform");
        renderer = sprite.GetComponent<SpriteRenderer>();
    }

    public override void OnOpen()
    {
        // Read before base.OnOpen runs. Cancel reopens this window by name.
        previousWindow = GameUI.instance.lastWindowOpen;
        base.OnOpen();
        init = true;
        base.OnOpen();
        main = GameUI.instance as MainMenu;

        image = Resources.Load<Sprite>(imageName);
        SetGraphicTexture(image);

        // Each open resets zoom and pan, so the previous image's view does not carry over.
        spriteTransform.localScale = Vector3.one * .569f;
        sprite.transform.localPosition = Vector3.zero;
    }

    public void SetGraphicTexture(Sprite _image)
    {
        renderer.sprite = _image;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (init)
        {
            // Input.anyKey stays true while any key is held, so the update returns early until
            // everything is released.
            if (Input.anyKey)
                return;
            else
                init = false;
        }

        float inputX = 0f;
        float inputY = 0f;
        float finalZoom = 0f;

        bool zoomButton = cInput.GetButton("Jump1") || cInput.GetButton("Jump2");
        bool zoomOutButton = cInput.GetButton("Henshin1") || cInput.GetButton("Henshin2");

        // Jump takes priority over the zoom-out buttons. Henshin or Confirm zoom out only while
        // Jump is not held.
        if (cInput.GetButton("Jump1") || cInput.GetButton("Jump2"))
            zoomButton = true;
        else if (cInput.GetButton("Henshin1") || cInput.GetButton("Henshin2"))
            zoomOutButton = true;
        else if (cInput.GetButton("ConfirmA") || cInput.GetButton("ConfirmB"))
            zoomOutButton = true;
        else
            zoomOutButton = false;

        if (cInput.GetButton("Kick1") || cInput.GetButton("Kick2"))
            Cancel();
        else if (cInput.GetButton("BackA") || cInput.GetButton("BackB"))
            Cancel();

        // Directions are inverted, so pressing up moves the image down. A held d-pad direction
        // overrides the stick.
        if (cInput.GetButton("Up1") || cInput.GetButton("Up2"))
            inputY = -1f;
        else if (cInput.GetButton("Down1") || cInput.GetButton("Down2"))
            inputY = 1f;
        else
            inputY = cInput.GetAxis("LS_Vertical1") * -1;

        if (cInput.GetButton("Right1") || cInput.GetButton("Right2"))
            inputX = -1f;
        else if (cInput.GetButton("Left1") || cInput.GetButton("Left2"))
            inputX = 1f;
        else
            inputX = cInput.GetAxis("LS_Horizontal1") * -1;
        
        mouse_X = inputX * increment * Time.deltaTime * sprite.transform.localScale.x;
        mouse_Y = inputY * increment * Time.deltaTime * sprite.transform.localScale.x;

        // Each limit is 8 (or 4) plus half the renderer's world-space extent. With an X extent of
        // 4, the sprite may sit anywhere from -10 to 10.
        float left = 8f + sprite.renderer.bounds.extents.x / 2f;
        float up = 4f + sprite.transform.renderer.bounds.extents.y / 2f;

        float x = Mathf.Clamp(sprite.transform.localPosition.x + mouse_X, -left, left);
        float y = Mathf.Clamp(sprite.transform.localPosition.y + mouse_Y, -up, up);

        sprite.transform.localPosition = new Vector3(x, y);

        // Jump zooms in and the zoom-out buttons zoom out, at zoomIncrement per second. With
        // neither held, the right stick's vertical axis scales that rate.
        if (zoomButton)
        {
            finalZoom = zoomIncrement * Time.deltaTime;
        }
        else if (zoomOutButton)
        {
            finalZoom = -zoomIncrement * Time.deltaTime;
        }
        else
            finalZoom = zoomIncrement * Time.deltaTime * cInput.GetAxis("RS_Vertical1");

        // Example: starting from 0.569 with zoomIncrement at its default 0.1, holding Jump reaches
        // the cap of 4 after about 34 seconds.
        float zX = Mathf.Clamp(spriteTransform.localScale.x + finalZoom, .25f, 4f);
        float zY = Mathf.Clamp(spriteTransform.localScale.y + finalZoom, .25f, 4f);

        spriteTransform.localScale = new Vector3(zX, zY);
    }


    public override void OnClose()
    {
        if (imageName != null)
            Resources.UnloadAsset(image);
        base.OnClose();
    }

    public override void Cancel()
    {
        // Returns early unless the window is open, so a cancel button held over several frames
        // closes it only once.
        if (!CheckOpen()) return;
        CloseWindow();
        // main is assigned in OnOpen, so Cancel needs an earlier open.
        main.activeWindow = main.GetWindow(previousWindow);
        main.OpenWindow(previousWindow);
    }
}
