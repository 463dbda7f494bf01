/*
 * A prompt window whose dismissal follows dismissType. Any key confirms, a timer confirms, or
 * Confirm/Cancel buttons answer it, with the Henshin buttons also cancelling. Callers set the text
 * by localization key and register one confirm action and one cancel action; each Register call
 * replaces the earlier action rather than adding to it. Confirm runs its action and closes unless
 * autoCloseConfirm is false, while Cancel always closes. On close, a registered parent window is
 * reopened and made active, and the button listeners are cleared.
 */
using UnityEngine;
using System;

public class UIPopupWindow : UIWindow
{
    public UITextField text;

    public DismissType dismissType = DismissType.AnyKey;

    private System.Action confirmAction, cancelAction;

    public float dismissTime = 0;

    public bool autoCloseConfirm = true;
    private string pWindow;

    private GameUI gameUI;

    #region WindowCode

    protected override void OnAwake()
    {
        base.OnAwake();

        //try to find the text
        if (GetComponent<UITextField>())
        {
            text = GetComponent<UITextField>();
        }
        else
        {
            text = transform.FindChild("Text").GetComponent<UITextField>();
        }

        gameUI = GameUI.instance;

        // A Timer popup with zero or negative dismissTime falls back to one second.
        if(dismissType == DismissType.Timer && dismissTime <= 0)
        {
            dismissTime = 1;
        }
        
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (dismissType == DismissType.AnyKey)
        {
            if (Input.anyKeyDown)
            {
                Confirm();
            }
        }

        // Henshin presses cancel only in Button mode; in other modes they do nothing here.
        if (cInput.GetButtonDown("Henshin1") || cInput.GetButtonDown("Henshin2"))
        {
            if (dismissType == DismissType.Button)
            {
                Cancel();
            }
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

        SoundPlayer.LoadMenuSounds();

        if (dismissType == DismissType.Button)
        {
            AddButtonListener("CancelButton", Cancel, HitPhase.up);
            AddButtonListener("ConfirmButton", Confirm, HitPhase.up);
        }
        else if (dismissType == DismissType.Timer && dismissTime != float.PositiveInfinity)
        {
            Timer.CreateTimer(dismissTime, Confirm);
        }
    }

    #endregion

    public void SetKey(string key)
    {
        text.localizationKey = key;
        text.Refresh();
    }

    protected virtual void Confirm()
    {
        //call the desired action
        if (confirmAction != null)
        {
            confirmAction();
        }

        // With autoClose set false through the two-argument RegisterForConfirm, the window stays
        // open after the action runs.
        if (autoCloseConfirm)
        {
            CloseWindow();
        }
    }

    public override void Cancel()
    {
        //call the desired action
        if (cancelAction != null)
        {
            cancelAction();
        }

        //close
        CloseWindow();
    }


    public void RegisterForConfirm(System.Action action)
    {
        confirmAction = action;
    }

    public void RegisterForConfirm(System.Action action, bool autoClose)
    {
        confirmAction = action;
        autoCloseConfirm = autoClose;
    }

    public void RegisterForCancel(System.Action action)
    {
        cancelAction = action;
    }

    public void RegisterButtonActions(System.Action okay, System.Action cancel)
    {
        RegisterForConfirm(okay);
        RegisterForCancel(cancel);
    }

    public void RegisterPrompt(string promptString, System.Action okay, System.Action cancel)
    {
        RegisterString(promptString);
        RegisterForConfirm(okay);
        RegisterForCancel(cancel);
    }

    public void RegisterString(string promptString)
    {
        text.localizationKey = promptString;
        text.Refresh();
    }

    public void RegisterParentWindow(string pWin)
    {
        pWindow = pWin;
    }

    public override void OnClose()
    {
        base.OnClose();

        // pWindow is not cleared here, so every later close of this popup reopens the same parent.
        if (pWindow != null)
        {
            gameUI.OpenWindow(pWindow);
            gameUI.activeWindow = gameUI.GetWindow(pWindow);
        }

        // These undo the listeners OnOpen adds in Button mode, and are cleared whatever the mode.
        ClearButtonListeners("CancelButton", HitPhase.up);
        ClearButtonListeners("ConfirmButton", HitPhase.up);
    }

    /// <summary>
    /// Shows or hides the window's "CloseButton"; without it the prompt is answered only through
    /// its confirm and cancel buttons.
    /// </summary>
    public bool hasClose
    {
        get { IHitZone close = GetButton("CloseButton"); return close != null && close.gameObject.activeSelf; }
        set { IHitZone close = GetButton("CloseButton"); if (close != null) close.gameObject.SetActive(value); }
    }

    public enum DismissType : byte
    {
        AnyKey,
        Timer,
        Button,
        /// <summary>
        /// None has no branch in OnUpdate or OnOpen, so such a popup closes only when Confirm,
        /// Cancel or CloseWindow is called from outside.
        /// </summary>
        None = 0xFF
    }
}
