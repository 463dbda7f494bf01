using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A one-shot timer on an object of its own: calls back once after its delay in game time, then
/// removes itself. An ordinary timer stands still while everything is paused or while one of its
/// special pause conditions holds; a modal timer runs on through pauses. The same object also
/// carries per-frame callbacks attached with AttachToUpdate and AttachToLateUpdate.
/// </summary>
public class Timer : MonoBehaviour
{
	float delay;
	float elapsed;
	bool modal;
	bool fired;
	System.Action callback;
	System.Action updateAction;
	System.Action lateUpdateAction;
	List<System.Func<bool>> specialPauseConditions = new List<System.Func<bool>>();

	static List<Timer> attached = new List<Timer>();

	public static Timer CreateTimer(float delay, System.Action callback)
	{
		Timer t = NewTimer("Timer");
		t.delay = delay;
		t.callback = callback;
		return t;
	}

	/// <summary>A timer that runs even while the game is paused.</summary>
	public static Timer CreateModalTimer(float delay, System.Action callback)
	{
		Timer t = CreateTimer(delay, callback);
		t.modal = true;
		return t;
	}

	/// <summary>Calls the action every frame until UnAttach; a persistent one outlives scene loads.</summary>
	public static Timer AttachToUpdate(System.Action action, bool persistent)
	{
		Timer t = Attach(action, persistent);
		t.updateAction = action;
		return t;
	}

	/// <summary>Calls the action every frame after all Updates until UnAttach.</summary>
	public static Timer AttachToLateUpdate(System.Action action, bool persistent)
	{
		Timer t = Attach(action, persistent);
		t.lateUpdateAction = action;
		return t;
	}

	public static void UnAttach(System.Action action)
	{
		foreach (Timer t in attached.ToArray())
		{
			if (t == null)
				attached.Remove(t);
			else if (t.updateAction == action || t.lateUpdateAction == action)
				t.Destroy();
		}
	}

	static Timer Attach(System.Action action, bool persistent)
	{
		Timer t = NewTimer("Timer (" + action.Method.Name + ")");
		if (persistent)
			DontDestroyOnLoad(t.gameObject);
		attached.Add(t);
		return t;
	}

	static Timer NewTimer(string name)
	{
		return new GameObject(name).AddComponent<Timer>();
	}

	/// <summary>Pauses this timer while the condition holds, on top of the game pause.</summary>
	public void AddSpecialPauseCondition(System.Func<bool> condition)
	{
		specialPauseConditions.Add(condition);
	}

	/// <summary>The game time that has run on this timer.</summary>
	public float GetTimer()
	{
		return elapsed;
	}

	/// <summary>Stops the timer without calling back.</summary>
	public void StopTimer()
	{
		Destroy();
	}

	public void Destroy()
	{
		fired = true;
		attached.Remove(this);
		Destroy(gameObject);
	}

	bool IsPaused()
	{
		if (modal)
			return false;
		if (PauseManager.IsPaused(PauseManager.EntityMask.everything))
			return true;
		foreach (System.Func<bool> condition in specialPauseConditions)
		{
			if (condition())
				return true;
		}
		return false;
	}

	void Update()
	{
		if (updateAction != null)
		{
			updateAction();
			return;
		}
		if (callback == null || fired || IsPaused())
			return;

		elapsed += Time.deltaTime;
		if (elapsed >= delay)
		{
			fired = true;
			Destroy(gameObject);
			callback();
		}
	}

	void LateUpdate()
	{
		if (lateUpdateAction != null)
			lateUpdateAction();
	}
}
