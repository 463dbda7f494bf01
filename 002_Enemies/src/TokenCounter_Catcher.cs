/*
 * Catcher variant of the token display that polls input instead of subscribing to TokensChanged.
 * In OnUpdate, a Token1 or Token2 press plays the spend animation and redraws after 0.3 seconds,
 * under these conditions: tokens were drawn last time, cached credits are below 9, neither prompt
 * is open and the catcher accepts control. Any rise in tokens redraws at once.
 */
using UnityEngine;

public class TokenCounter_Catcher : TokenCounter
{
    private int tmpCredits;

    private CatcherController catcher;
    private CatcherHUD hud;
    #region WindowCode

    protected override void OnAwake()
    {
        base.OnAwake();

        catcher = GameObject.Find("_CatcherController").GetComponent<CatcherController>();
        hud = GameUI.instance as CatcherHUD;

    }

    /// <summary>
    /// Replaces the base OnStart, so no TokensChanged subscription is made for this variant.
    /// </summary>
    protected override void OnStart()
    {
        CheckTokens();
    }

    protected override void OnUpdate()
    {
        if (oldTokens > 0)
        {
            if (cInput.GetButtonDown("Token1") || cInput.GetButtonDown("Token2"))
            {
                if (GameInfo.tokenCount >= 0 && tmpCredits < 9) 
                {
                    if (hud.IsWindowOpen("YesNoPrompt") == false && hud.IsWindowOpen("InformationPrompt") == false && catcher.canControl)
                    {
                        tokenObjs[0].renderer.enabled = false;
                        anim.SetTrigger("UseToken");

                        Timer.CreateTimer(0.3f, CheckTokens);
                    }
                }
            }
        }

        if (tokens > oldTokens)
        {
            CheckTokens();
        }
    }

    private void OnToken()
    {
        CheckTokens();
    }

    public override void CheckTokens()
    {
        base.CheckTokens();

        // Caches credits at each redraw, so the press check in OnUpdate uses the value last shown.
        tmpCredits = GameInfo.creditCount;
    }

    #endregion
}
