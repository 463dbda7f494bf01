/*
 * Points an on-screen arrow toward an assigned wonder hoop while that hoop is off screen; one
 * tracker exists per player slot. OnStart converts the HUD camera's pixel rectangle into
 * world-space bounds. AssignHoop supplies a target and its collider. While a target is set,
 * FixedUpdate shows the icon whenever that collider is not visible. It then maps the hoop's offset
 * from the game camera into HUD space, clamps the arrow inside the HUD edges and turns it toward
 * the unclamped point. RemoveHoop clears the target and hides the icon.
 */
using UnityEngine;

public class WonderHoopTracker : UIWindow
{
    public static WonderHoopTracker instance;
    public static WonderHoopTracker instance2;
    public int player_index;
    
    private Transform targetWonderHoop;


    #region color customization
    public Color bluColor;
    public Color redColor;
    #endregion

    public GameObject arrow;

    //Icon Vars
    public SpriteRenderer iconRenderer;

    private Camera victimCam;
    private Vector2 parentScale, vicScale;
    private float gameX, gameY, victimX, victimY;
    private float botLocY, topLocY;
    private float _leftLocX, _rightLocX;
    private bool doIt;
    private ProxyCollider proxyCollider;

    #region windowcode

    protected override void OnAwake()
    {
        base.OnAwake();

        // arrow starts out as the icon object: its SpriteRenderer is kept, and the field is then
        // swapped for its parent, which FixedUpdate moves and rotates.
        iconRenderer = arrow.GetComponent<SpriteRenderer>();
        arrow = arrow.transform.parent.gameObject;


        // Only indices 0 and 1 fill a static slot; any other index leaves both slots untouched.
        if(player_index == 0)
        {
            instance = this;
        }
        else if(player_index == 1)
        {
            instance2 = this;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        victimCam = GameObject.Find("HUD Camera").camera; //ugh this is hacky

        // The HUD bounds are read once here, so they do not follow later changes to the camera's
        // pixel rectangle.
        Rect screenDimensions = victimCam.camera.pixelRect;
        Vector3 bottomLeftScreen = Vector3.zero;
        Vector3 topRightScreen = Vector3.zero;

        bottomLeftScreen.x = screenDimensions.xMin;
        bottomLeftScreen.y = screenDimensions.yMin;
        bottomLeftScreen = victimCam.ScreenToWorldPoint(bottomLeftScreen);
        Vector3 tempVec = bottomLeftScreen;
        tempVec.z = transform.position.z;
        bottomLeftScreen = tempVec;

        _leftLocX = bottomLeftScreen.x;
        botLocY = bottomLeftScreen.y;

        topRightScreen.x = screenDimensions.xMax;
        topRightScreen.y = screenDimensions.yMax;
        topRightScreen = victimCam.ScreenToWorldPoint(topRightScreen);
        topRightScreen.z = transform.position.z;

        _rightLocX = topRightScreen.x;
        topLocY = topRightScreen.y;


        // The tracker holding the instance slot gets bluColor; every other tracker gets redColor.
        if (this == instance)
        {
            iconRenderer.color = bluColor;
        }
        else
        {
            iconRenderer.color = redColor;
        }
    }

    protected void FixedUpdate()
    {
        if (!doIt) { return; }

        if (IsHoopOffScreen())
        {
            ShowIcons();

            // The hoop's offset from the game camera is scaled by the HUD half-extent over the
            // game camera extent. Example: a hoop 10 units to the right with a scale of 0.5 lands
            // 5 units right of the HUD camera.
            gameX = GameCamera.instance.transform.position.x - targetWonderHoop.position.x;
            gameY = GameCamera.instance.transform.position.y - targetWonderHoop.position.y;
            parentScale.y = (topLocY - botLocY) * 0.5f / GameCamera.instance.baseCameraHeight;
            parentScale.x = (_rightLocX - _leftLocX) * 0.5f / GameCamera.instance.halfWidth;
            gameX *= parentScale.x;
            gameY *= parentScale.y;

            victimX = victimCam.transform.position.x - gameX;
            victimY = victimCam.transform.position.y - gameY;

            Vector3 victimPos = new Vector3(victimX, victimY, transform.position.z);

            // Margins keep the arrow 0.1 units inside the sides and 1.35 units inside the top and
            // bottom. victimPos keeps the unclamped point for aiming.
            victimX = Mathf.Clamp(victimX, _leftLocX + 0.1f, _rightLocX - 0.1f);
            victimY = Mathf.Clamp(victimY, botLocY + 1.35f, topLocY - 1.35f);

            //set pos
            arrow.transform.position = new Vector3(victimX, victimY, transform.position.z);
            //Z needs to stay the same
            victimPos.z = arrow.transform.position.z;

            //Rotate Icon to point at Hoop
            Vector3 tmpPos = victimPos - arrow.transform.position;
            float rotZ = Mathf.Atan2(tmpPos.y, tmpPos.x) * Mathf.Rad2Deg;
            // Atan2 measures the angle from +x, so subtracting 90 degrees turns the arrow's local
            // +y axis toward the hoop.
            arrow.transform.eulerAngles = new Vector3(0, 0, rotZ - 90);
        }
        else
        {
            HideIcons();
        }
    }

    protected void ShowIcons()
    {
        //Enable Icons
        iconRenderer.enabled = true;
    }

    protected void HideIcons()
    {
        //Disable Icons
        iconRenderer.enabled = false;
    }

    protected bool IsHoopOffScreen()
    {
        // With no target, the hoop counts as on screen, so FixedUpdate hides the icon.
        if (!targetWonderHoop)
        {
            return false;
        }

        if (proxyCollider.isVisible)
        {
            return false; //we're on screen yo
        }
        
        return true; //don't see us? Yeah, we're off screen.
    }
    #endregion

    public void AssignHoop(GameObject victim)
    {
        // Objects without a WonderHoop component are ignored and any earlier target stays. The
        // hoop must also carry a MoverBase whose baseCollider supplies visibility.
        if (victim.GetComponent<WonderHoop>())
        {
            //we got a target
            targetWonderHoop = victim.transform;
            doIt = true;
            proxyCollider = targetWonderHoop.GetComponent<MoverBase>().baseCollider;
        }
    }

    public void RemoveHoop()
    {
        //we want to stop tracking the wonderHoop.
        doIt = false;
        targetWonderHoop = null;
        proxyCollider = null;
        HideIcons();
    }
}
