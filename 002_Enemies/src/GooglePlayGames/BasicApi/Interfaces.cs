using UnityEngine;
using System;
using System.Collections.Generic;

#region Interfaces
/// <summary>
/// IAnimator
/// 
/// Interface for interacting with Animator components in a blackbox way.
/// </summary>
public interface IAnimator {
    Animator animator { get; }

    void SetFloat(string anim, float val);
    void SetBool(string anim, bool val);
    void RegisterForAnimationEvent(string eventName, Action callback);
    void DeregisterForAnimationEvent(string eventName, Action callback);
}

///<summary>
///IAttack
///
///Interface for items that can attack.
///</summary>
public interface IAttack {

    bool isUltimate { get; }

    ///<summary>
    ///Attack
    ///
    ///Define how an owner should attack.
    ///</summary>
    void Attack(bool doAttack, Attack attack, Entity attacker);
}

/// <summary>
/// state is a raw byte rather than ButtonStates, so it can hold several ButtonStates bits at once.
/// </summary>
public interface IButton : IComparable<IElement>, IElement, IHitZone {
	Dictionary<string, IValue> extras { get; }
	byte state { get; }
	ButtonMap map { get; }

    void SetValue(string id, object val);
	object GetValue(string id);
	void SetState(ButtonStates newState);
	void SetMode(ButtonModes newMode);
	bool InState(ButtonStates otherState);
	bool InMode(ButtonModes otherMode);

    float width { get; }
    float height { get; }
}

public interface IButtonList : IComparable<IElement>, IButton, IElement, IHitZone {
	List<IButton> buttons{ get; }
	int scrollDirection{ get; }
	bool multiSelect{ get; set; }
	Rect size
	{
		get;
		set;
	}
}

public interface IButtonState : IComparable<IElement>, IElement {
	byte finalButtonState{ get; }
	byte finalButtonMode{ get; }
	bool isEnabled{ get; set; }
}
///<summary>
///IDisplay
///
///A display that holds and manages windows.
///</summary>
public interface IDisplay {
    /// <summary>
    /// Gets the camera this display is rendered to.
    /// </summary>
    /// <value>
    /// The camera.
    /// </value>
    GameObject camera { get; }
    /// <summary>
    /// Gets the ui elements.
    /// </summary>
    /// <value>
    /// The ui elements.
    /// </value>
    Dictionary<string, IWindow> uiElements { get; }
    /// <summary>
    /// Opens the window.
    /// </summary>
    /// <param name="windowName">Name of the window.</param>
    void OpenWindow(string windowName);
    /// <summary>
    /// Hides the window.
    /// </summary>
    /// <param name="windowName">Name of the window.</param>
    void HideWindow(string windowName);
    /// <summary>
    /// Determines whether [is window open] [the specified window name].
    /// </summary>
    /// <param name="windowName">Name of the window.</param>
    /// <returns>
    ///   <c>true</c> if [is window open] [the specified window name]; otherwise, <c>false</c>.
    /// </returns>
    bool IsWindowOpen(string windowName);
    /// <summary>
    /// Gets the window.
    /// </summary>
    /// <param name="windowName">Name of the window.</param>
    /// <returns></returns>
    IWindow GetWindow(string windowName);
    /// <summary>
    /// Gets the open windows.
    /// </summary>
    /// <returns></returns>
    List<IWindow> GetOpenWindows();

	bool hasButtonMapper{ get; }
}

///<summary>
///IElement
///
///Wraps a core set of information needed by each element.
///</summary>
public interface IElement: IComparable<IElement> {
    GameObject gameObject { get; }
    string ID{ get; set; }
    int type{ get; }
    bool isSelected{ get; set; }
    int depth { get; }


    void UpdateElementID(string newID);
}

///<summary>
///IEvent
///
///Item that has several arguments associated with it.
///</summary>
public interface IEvent {

    bool isActive { get; }
    string type { get; }

    /// <summary>
    /// Each parameter matches a getter below once its "in" prefix is dropped.
    /// </summary>
    void Init(string inName, float inFVal, Vector2 inPos, int inVal, bool inFlag,
        string inText, GameObject inObj);

    float fVal { get; }
    Vector2 pos { get; }
    int val { get; }
    bool flag { get; }
    string text { get; }
    GameObject obj { get; }
    Action<BaseEvent> finishCallback { get; }
    void StartEvent();
    void Finished();
    bool IsFinished { get; }
}

///<summary>
///IHitZone
///
///A generic hit area. HitTest is used to detect presses.
///</summary>
public interface IHitZone : IComparable<IElement>, IElement {
    Bounds zone { get; }

    Action up { get; }
    Action down { get; }
    Action hover { get; }
    Action stay { get; }

    /// <summary>
    /// The phase argument takes HitPhase values; MAX is not a phase.
    /// </summary>
    bool HitTest(Vector3 point, HitPhase phase);
    void Trigger(HitPhase phase);
    void RegisterForHitPhase(HitPhase phase, Action callback);
    void DeregisterForHitPhase(HitPhase phase, Action callback);
    void ClearListeners(HitPhase phase);
}

public interface ILooker {
    Rigidbody2D rigidybody2D { get; }
    void SetLookDirection(int dir);
}

public interface IMeter : IComparable<IElement>, IElement, IValue {
	float progress{ get; set; }
	int direction{ get; set; }
	float size{ get; set; }
	Material material{ get; }
}

///<summary>
///IMover
///
///A very generic interface for a moving item.
///</summary>
public interface IMover {
    Rigidbody2D rigidybody2D { get; }
    Vector2 velocity { get; }

    void SetVelocity(Vector2 newVelocity);
}
#endregion

public interface IShakeEffect {
    float duration { get; }
    bool isShaking { get; }
    float magnitude { get; }
    Action callback { get; }
    AnimationCurve curve { get; }
    Vector2 Update(float dt);
    void Stop();
}

public interface ISpline {
    Spline spline { get; }
    Vector3 Evaluate(float pos);
    Vector3 GetClosestPoint(Vector3 incPos, out float pos);
    Vector3 startPosition { get; }
    Vector3 endPosition { get; }
}

///<summary>
///IValue
///
///Simple way to naively declare a core set of needs for a value.
///</summary>
public interface IValue : IComparable<IElement>, IElement {
    void SetValue(object newVal);
    object GetValue();
}

///<summary>
///IWindow
///
///A basic container class that is a specialized version of an IElement.
///</summary>
public interface IWindow : IComparable<IElement>, IElement {
    Dictionary<string, IHitZone> zones { get; }
    Dictionary<string, IValue> values { get; }
    bool isOpen { get; }
    bool isTransitioning { get; }
    bool isDefault { get; }
    IButton main { get; }
    UIBase owner { get; }

    void OpenWindow();
    void CloseWindow();
    void SetValue(string valueID, object data);
    IValue GetValue(string valueID);
    IHitZone GetButton(string buttonID);
    void Init(UIBase ui);
    /// <summary>
    /// Unless a phase is passed, listeners are tied to HitPhase.up.
    /// </summary>
    void AddButtonListener(string buttonName, Action callback, HitPhase phase = HitPhase.up);
    void RemoveButtonListener(string buttonName, Action callback, HitPhase phase = HitPhase.up);
    void ClearButtonListeners(string buttonName, HitPhase phase = HitPhase.up);
    void SetButtonState(string buttonName, ButtonStates newState);
    void OnOpen();
    void OnClose();
    bool HitTest(Vector3 worldPos, HitPhase phase);

    bool gameWindowIsOpen { get; set; }
    bool windowIsSetup { get; }
}
#region Platform Services

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// One delegate serves both directions, and the encrypt flag selects which.
    /// </summary>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] buffer);

    /// <summary>
    /// Callbacks for loading, saving and resolving conflicts on numbered slots of byte data.
    /// </summary>
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);

        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        void OnStateSaved(bool success, int slot);
    }
}

#endregion
