/*
 * Drives one player's HUD panel: a health meter, a wonder meter and a ready-state animator.
 * OnStart turns playerIndex into a player, files this panel in the instance or instance2 slot to
 * match that player, and subscribes the two meter handlers to that player's HealthChanged and
 * WonderChanged events. Each handler compares the new value with the one stored on the previous
 * call. This fires a hit flash, a wonder "able" effect or a wonder "full" effect only on the
 * update that crosses a threshold, and then pushes the fraction into the meter. OnUpdate
 * separately fires a random idle animation trigger at a fixed interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerInfo : UIWindow
{
    private PlayerController playerController;
    public static PlayerInfo instance;
    public static PlayerInfo instance2;


    /// <summary>
    /// Last health fraction shown (0–1). SetHealthMeter compares the new fraction with it so that
    /// only a drop fires FlashHit.
    /// </summary>
    private float healthCurrantage = 0;
    /// <summary>
    /// Previous wonder value on the 0–8 scale used by SetWonderMeter. Together with wonderStorage,
    /// it lets each ready effect fire only on the update that crosses its threshold.
    /// </summary>
    private float wonderAnimDelay = 0;
    private float wonderCurrantage = 0;
    private float wonderStorage = 0;

    /// <summary>
    /// Seconds since the last idle trigger. OnUpdate sets it back to zero each time it passes
    /// flashThreshold.
    /// </summary>
    private float flashTimer = 0;
    public Animator wonderReadyAnim;
    private const float flashThreshold = 6.15f;

    #region windowCode

    public int playerIndex = 0;
    protected override void OnAwake()
    {
        base.OnAwake();

        anim = GetComponent<Animator>();
    }

    protected override void OnStart()
    {
        base.OnStart();

        AllWonderOff();

        // playerIndex is cast straight to the Players enum, so its value must match a member of
        // that enum.
        Players index = (Players)playerIndex;

        playerController = PlayerSpawner.GetPlayer(index);

        // Which static slot this panel fills depends on the player found, not on playerIndex
        // directly. A player matching neither leaves both slots untouched.
        if (playerController == PlayerSpawner.Momoko)
        {
            instance = this;
        }
        else if (playerController == PlayerSpawner.MomoMom)
        {
            instance2 = this;
        }

        UISpriteMeter meter = GetValue("HealthDisplay") as UISpriteMeter;
        meter.currentSprite = meter.sprites[meter.sprites.Capacity - 1];

        // Nothing in this class calls SetHealthMeter or SetWonderMeter directly. The meters change
        // only when these events are raised.
        PlayerSpawner.RegisterForEvent(index, PlayerMessages.HealthChanged, SetHealthMeter);
        PlayerSpawner.RegisterForEvent(index, PlayerMessages.WonderChanged, SetWonderMeter);
    }

    private void SetHealthMeter()
    {
        // The divisor is Momoko's maxHealth whichever player this panel follows. Example: health
        // 30 against a maxHealth of 120 gives 0.25.
        float currentPercentage = playerController.baseStats.health / PlayerSpawner.Momoko.baseStats.maxHealth;

        if (currentPercentage < healthCurrantage)
        {
            FlashHit();
        }

        healthCurrantage = currentPercentage;


        SetValue("HealthDisplay", currentPercentage);
    }

    private void SetWonderMeter()
    {
        float wonderPercentage = playerController.wonder / 100f;

        // Scales wonder to eighths: wonder 40 gives 0.4, then 3.2 here. So the "able" branch fires
        // on the update where this value first reaches 3 (wonder 37.5) from below.
        float wonderInt = wonderPercentage * 8;

        // The wonder forms get no ready flash or sound here; only other forms reach the checks below.
        if (playerController.form != PlayerForms.WONDER_MAMA && playerController.form != PlayerForms.WONDER_MOMO)    
        {
            // Needs wonder to be exactly 100 now and below 100 on the previous call. This branch
            // takes precedence, so a jump from 20 to 100 plays only the full effects.
            if (playerController.wonder == 100f && wonderStorage < 100f)
            {
                FlashAllWonder();
                SoundPlayer.PlaySound("wonder_meter_full");
                TyphoonReady();
            }
            else if (wonderAnimDelay < 3 && wonderInt >= 3)
            {
                FlashWonder();
                SoundPlayer.PlaySound("wonder_meter_able");
                WonderReady();
            }
        }

        // Stored even while in a wonder form, so leaving that form does not replay effects for
        // thresholds already passed.
        wonderAnimDelay = wonderInt;
        wonderStorage = playerController.wonder;
        SetValue("WonderDisplay", wonderPercentage);
    }

    public void FlashHit()
    {
        UISpriteMeter meter = GetValue("HealthDisplay") as UISpriteMeter;
        // Needs the current sprite to have a first child carrying an Animator.
        Animator childAnimator = meter.currentSprite.transform.GetChild(0).GetComponent<Animator>();

        childAnimator.SetTrigger("hit");
    }

    public void FlashWonder()
    {
        UISpriteMeter meter = GetValue("WonderDisplay") as UISpriteMeter;
        // Starts the coroutine by name. Nothing happens when wonder is zero or the meter has no
        // current sprite.
        if (playerController.wonder > 0 && meter.currentSprite != null)
        {
            StartCoroutine("LimitedFlash");
        }

    }

    public void FlashAllWonder()
    {
        StartCoroutine(DoFlashAllWonder());
    }

    #endregion

    #region animations

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Accumulates Time.deltaTime, so idle triggers come about every 6.15 seconds of game time
        // whatever the frame rate.
        flashTimer += Time.deltaTime;

        if (flashTimer > flashThreshold)
        {
            RandomAnim();
            flashTimer = 0;
        }
    }

    private IEnumerator DoFlashAllWonder()
    {
        // Restarts itself every 0.3 seconds (0.2 lit, 0.1 unlit) while wonder stays at 100 or
        // more. Once wonder drops, the chain ends with every stick unlit.
        if (playerController.wonder >= 100)
        {
            AllWonderOn();
            yield return new WaitForSeconds(0.2f);
            AllWonderOff();
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(DoFlashAllWonder());
        }
    }

    private IEnumerator LimitedFlash()
    {
        UISpriteMeter meter = GetValue("WonderDisplay") as UISpriteMeter;
        Animator childAnimator  = meter.currentSprite.transform.GetChild(0).GetComponent<Animator>();
        // Only the sprite that is current when the coroutine starts is flashed, and only for 0.2
        // seconds.
        childAnimator.SetBool("flashing", true);
        yield return new WaitForSeconds(0.2f);
        childAnimator.SetBool("flashing", false);
        yield return null;
    }

    private void AllWonderOn()
    {
        UISpriteMeter meter = GetValue("WonderDisplay") as UISpriteMeter;
        // Sets the "flashing" bool on each stick's first-child Animator. AllWonderOff mirrors
        // this, and OnStart calls it so every stick begins unlit.
        foreach (UISprite stick in meter.sprites)
        {
            Animator childAnimator = stick.transform.GetChild(0).GetComponent<Animator>();
            childAnimator.SetBool("flashing", true);
        }
    }

    private void AllWonderOff()
    {
        UISpriteMeter meter = GetValue("WonderDisplay") as UISpriteMeter;
        foreach (UISprite stick in meter.sprites)
        {
            Animator childAnimator = stick.transform.GetChild(0).GetComponent<Animator>();
            childAnimator.SetBool("flashing", false);
        }
    }

    private void WonderReady()
    {
        wonderReadyAnim.SetTrigger("ToReady");
    }

    private void TyphoonReady()
    {
        wonderReadyAnim.SetTrigger("ToTyphoon");
    }

    public void WonderIdle()
    {
        wonderReadyAnim.SetTrigger("ToIdle");
    }

    public void RandomAnim()
    {
        int newAnimNum = UnityEngine.Random.Range(0, 2);

        string randomAnimName = string.Empty;

        switch (newAnimNum)
        {
            case 0:
                randomAnimName = "Hash 1";
                break;
            case 1:
                randomAnimName = "Hash 2";
                break;
            case 2:
                randomAnimName = "Hash 0";
                break;
        }

        anim.SetTrigger(randomAnimName);
    }

    #endregion ~animations
}
