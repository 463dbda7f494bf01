using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSpawner : MonoBehaviour
{
    public const float TRANSFORM_DELAY = 5.5f;
    public const float MP_TRANSFORM_DELAY = 5f;

    public Dictionary<Players, PlayerEventReporter> eventReporters;
    public Dictionary<Players, PlayerMessages> currentMessages;
    List<PlayerMessages> messageList;

    PlayerController _playerOne = null;
    PlayerController _playerTwo = null;

    public static PlayerSpawner _instance;
    static List<Renderer> _renderers;
    static PlayerStats[] _stats;

    WaitForEndOfFrame eof = new WaitForEndOfFrame();

    public bool isFirstScene;
    public GameObject transformFX;

    // The default spawn location for any player, used for transforming.
    static Vector2 _defaultSpawnLocation;

    public bool AutoInit = true;    // Set this to false when the choice of playable character shouldn't be level-dependent.

    struct PlayerStats
    {
        public float health, wonder;
        public override string ToString()
        {
            return string.Format ("[PlayerStats] h:{0}, w:{1}", health, wonder);
        }
    }

    #region Accessors

    public static PlayerController Momoko { get { return _instance._playerOne; } }
    public static PlayerController MomoMom { get { return _instance._playerTwo; } }

    public static bool PlayerExists { get { return _instance != null; } }

    public static Renderer[] renderers { get { return _renderers.ToArray(); } }

    #endregion

    //================================================================================
    // Startup
    //================================================================================

    #region Initialization

    void Awake()
    {
        // Captured before any player is spawned, so every spawn position is an offset from the
        // spawner's own position when it woke.
        _defaultSpawnLocation = transform.position;

        // Set before InitializePlayers and SetStats, because the static accessors and
        // RegisterForEvent read _instance and would see the previous scene's spawner or null.
        _instance = this;
        // The renderer list is static and outlives the scene; it is cleared here so renderers from
        // a destroyed scene are not reported.
        if (_renderers != null)
        {
            _renderers.Clear();
        }
        else
        {
            _renderers = new List<Renderer>();
        }

        // Must run before InitializePlayers, which adds entries to eventReporters and
        // currentMessages.
        InitializeEventList();

        // With AutoInit false, the players and their stats wait for a call to InitializePlayers.
        if (AutoInit)
        {
            InitializePlayers();
        }
    }

    /// <summary>
    /// Fills _stats with full health and zero wonder. Index 0 is player one and index 1 is player
    /// two; the second entry exists only when GameInfo.isCoop is true.
    /// </summary>
    void InitializeStats()
    {
        if (GameInfo.isCoop)
        {
            PlayerStats statsMK = new PlayerStats{ health = Momoko.baseStats.maxHealth };
            PlayerStats statsMM = new PlayerStats{ health = MomoMom.baseStats.maxHealth };
            statsMM.wonder = statsMK.wonder = 0f;
            _stats = new PlayerStats[]{ statsMK, statsMM };
        }
        else
        {
            PlayerStats statsMK = new PlayerStats{ health = Momoko.baseStats.maxHealth };
            statsMK.wonder = 0f;
            _stats = new PlayerStats[]{ statsMK };
        }
    }

    /// <summary>
    /// Resets player characters' stats when a new thing is starting.
    /// </summary>
    public static void ResetStats()
    {
        // The next SetStats rebuilds _stats from max health. Until then, stats carried from the
        // previous scene are kept.
        _stats = null;
    }

    /// <summary>
    /// _stats is static, so health and wonder carry across scenes until ResetStats clears them.
    /// </summary>
    void SetStats()
    {
        if (_stats == null) { InitializeStats(); }

        if (Momoko)
        {
            Momoko.SetHealth(_stats[0].health);
            Momoko.Energize(_stats[0].wonder);

            // Listeners keep _stats in step with every health or wonder change, so the values
            // survive a scene change.
            RegisterForEvent(Players.One, PlayerMessages.HealthChanged, UpdateStats);
            RegisterForEvent(Players.One, PlayerMessages.WonderChanged, UpdateStats);
        }

        if (MomoMom)
        {
            MomoMom.SetHealth(_stats[1].health);
            MomoMom.Energize(_stats[1].wonder);

            RegisterForEvent(Players.Two, PlayerMessages.HealthChanged, UpdateStats);
            RegisterForEvent(Players.Two, PlayerMessages.WonderChanged, UpdateStats);
        }
    }

    /// <summary>
    /// Index 1 is written only when GameInfo.isCoop is true, which keeps it in line with the
    /// array length from InitializeStats.
    /// </summary>
    public void UpdateStats()
    {
        _stats[0].health = Momoko.baseStats.health;
        _stats[0].wonder = Momoko.wonder;

        if (GameInfo.isCoop)
        {
            _stats[1].health = MomoMom.baseStats.health;
            _stats[1].wonder = MomoMom.wonder;
        }
    }

    #endregion

    //================================================================================
    // Event system
    //================================================================================

    #region Event System

    void InitializeEventList()
    {
        // This is a snapshot of every PlayerMessages value. FireEvent tests each value against a
        // combined mask.
        messageList = new List<PlayerMessages>();
        Array languages = Enum.GetValues(typeof(PlayerMessages));
        for (int i = 0; i < languages.Length; i++)
        {
            messageList.Add((PlayerMessages)(Int32)languages.GetValue(i));
        }

        eventReporters = new Dictionary<Players, PlayerEventReporter>();
        currentMessages = new Dictionary<Players, PlayerMessages>();
    }

    #endregion

    //================================================================================
    // Management
    //================================================================================

    #region Setup

    public void InitializePlayers()
    {
        // Each branch adds reporter and message entries only for a player it creates.
        // Dictionary.Add throws on a duplicate key.
        if (GameInfo.numPlayers == 2)
        {
            // Add Momoko and MomoMom.
            if (Momoko == null)
            {
                _playerOne = AddPlayer(Players.One, PlayerForms.MOMOKO);
                eventReporters.Add(Players.One, new PlayerEventReporter());
                currentMessages.Add(Players.One, PlayerMessages.Nil);
            }
            if (MomoMom == null)
            {
                _playerTwo = AddPlayer(Players.Two, PlayerForms.MAMA);
                eventReporters.Add(Players.Two, new PlayerEventReporter());
                currentMessages.Add(Players.Two, PlayerMessages.Nil);
            }
        }
        else
        {
            // Add only Momoko.
            if (Momoko == null)
            {
                _playerOne = AddPlayer(Players.One, PlayerForms.MOMOKO);
                eventReporters.Add(Players.One, new PlayerEventReporter());
                currentMessages.Add(Players.One, PlayerMessages.Nil);
            }
        }

        SetStats();
    }

    private PlayerController AddPlayer(Players id, byte form)
    {
        GameObject player = PlayerForms.GetForm ( form );
        player = Instantiate(player) as GameObject;
        player.name = id.ToString();
        player.transform.parent = this.transform;
        
        // Player two spawns one unit to the left of the default location; player one spawns on it.
        player.transform.position = (Vector3) (_defaultSpawnLocation + (id != Players.Two ? Vector2.zero : -Vector2.right));

        PlayerController controller = player.GetComponent<PlayerController>();
        controller.playerID = id;
        controller.spawner = this;
        controller.SetPlayerForm(form, false);

        _renderers.AddRange (player.GetComponentsInChildren<Renderer>());

        return controller;
    }

    #endregion

    //================================================================================
    // Player manipulation
    //================================================================================

    #region General Controls

    /// <summary>
    /// Called when a player wants to transform while in the overworld or
    /// in combat, or to return to normal form.
    /// </summary>
    /// <param name="id">Which player the instruction came from.</param>
    public void TransformPlayer(Players id)
    {
        // For Players.Any or any value other than One, GetPlayer returns player two.
        PlayerController who = GetPlayer(id);

        // Odd form numbers are wonder forms, so this branch powers the player up and the else
        // branch powers them down.
        if (!PlayerForms.InWonderForm(who.form))
        {
            if (who.isMomoko)
            {
                PlayerInfo.instance.WonderIdle();
                who.SetPlayerForm (PlayerForms.WONDER_MOMO, true);
            }
            else       
            {
                PlayerInfo.instance2.WonderIdle();
                who.SetPlayerForm (PlayerForms.WONDER_MAMA, true);
            }

            // The full-screen effect is used only when there is no second player. Otherwise the
            // local tornado effect runs, and both paths pause the same entities.
            if (transformFX != null && MomoMom == null)
            {
                PauseManager.EntityMask bgMask = PauseManager.EntityMask.BG_CONTENT |
                                                 PauseManager.EntityMask.MIDGROUND_CONTENT |
                                                 PauseManager.EntityMask.Turrets |
                                                 PauseManager.EntityMask.Items |
                                                 PauseManager.EntityMask.Enemies |
                                                 PauseManager.EntityMask.FGEnemies |
                                                 PauseManager.EntityMask.Bosses |
                                                 PauseManager.EntityMask.Projectiles |
                                                 PauseManager.EntityMask.MainPlayers;
                PauseManager.PauseEntities (bgMask);
                // At 100 or more wonder, the effect starts 0.5 s later.
                if (who.wonder >= 100f)
                {
                    Timer.CreateTimer (0.5f, () => RunTransformEffects (who));
                }
                else
                {
                    RunTransformEffects(who);
                }
            }
            else
            {
                PauseManager.EntityMask bgMask = PauseManager.EntityMask.BG_CONTENT |
                                                 PauseManager.EntityMask.MIDGROUND_CONTENT |
                                                 PauseManager.EntityMask.Turrets |
                                                 PauseManager.EntityMask.Items |
                                                 PauseManager.EntityMask.Enemies |
                                                 PauseManager.EntityMask.FGEnemies |
                                                 PauseManager.EntityMask.Bosses |
                                                 PauseManager.EntityMask.Projectiles |
                                                 PauseManager.EntityMask.MainPlayers;
                PauseManager.PauseEntities (bgMask);
                RunMPTransformEffects(who);
            }
        }
        else
        {
            if (who.isMomoko)
            {
                who.SetPlayerForm (PlayerForms.MOMOKO, true);
            }
            else
            {
                who.SetPlayerForm (PlayerForms.MAMA, true);
            }
            
            // The hoop is destroyed and then removed from the tracker, so neither one keeps the
            // old hoop.
            if (who.hoop != null)
            {
                who.hoop.Destroy();
            }

            GetHoopTracker(id).RemoveHoop();
        }

        // The message is queued, not raised now; listeners hear it on a later Update.
        SetEvent(id, PlayerMessages.Transformed);
    }

    void RunTransformEffects(PlayerController who)
    {
        // The effect sits 0.25 units below the UI and 1 unit deeper on z.
        Vector3 location = GameUI.instance.transform.position + new Vector3(0f, -0.25f, 1f);

        // The fader starts clear and is ended at once. It is kept only so that CustomFade can be
        // reused on it later.
        ScreenFader fader = ScreenFader.AdvancedFade(
            Color.clear, Color.clear, 0f, null, 0, 100, null, () => {});
        fader.EndFade();

        GameObject prefab = null;

        // The darken starts 1.75 s in. The effect prefab is created when that fade completes.
        Timer.CreateModalTimer(1.75f, delegate
        {
            SoundPlayer.PlaySound(PlayerSounds.GetActionEntrySound(PlayerSounds.PlayerSoundActions.TransformScreenEffect));
            fader.CustomFade(Color.clear, new Color(0f,0f,0f,0.8f),
                             0.15f, null, 0, 100, null, delegate
            {
                prefab = Instantiate(transformFX, location, Quaternion.identity) as GameObject;
                Animator animator = prefab.GetComponentInChildren<Animator>();
                if (animator)
                {
                    // "Typhoon" selects the full-wonder animation, with the same 100 threshold
                    // used in TransformPlayer.
                    animator.SetBool ("Typhoon", who.wonder >= 100);
                }
            });
        });

        float delay = TRANSFORM_DELAY;
        if (MomoMom)
        {
            delay = MP_TRANSFORM_DELAY;
        }

        // Total time until the hoop appears: 5.5 s for one player, 5 s when player two exists.
        Timer.CreateModalTimer(delay, delegate
        {
            // If the darken fade has not completed by now, prefab is still null.
            Destroy(prefab);

            // Spawn the hoop.
            WonderHoop hoop = PlayerProjectile.SpawnHoop(who.playerID);
            who.hoop = hoop;
            hoop.enteredPlayer = who.playerID;
            // The hoop spawns at the origin; a zero localPosition is relative to whatever parent
            // it has.
            hoop.transform.localPosition = Vector3.zero;
            WonderHoopTracker tracker = GetHoopTracker(who.playerID);
            tracker.AssignHoop(hoop.gameObject);

            // Fade it in for flash effect.
            fader.CustomFade(new Color(1f,1f,1f,0.8f), new Color(1f,1f,1f,0f),
                             0.25f, null, 0, 100, null, delegate
            {
                // Everything is unpaused only after the white flash ends. The fader is then
                // destroyed, because each transform creates a new one.
                PauseManager.UnpauseAll();
                fader.EndFade();
                Destroy(fader.gameObject);
            });
        });
    }
    
    void RunMPTransformEffects(PlayerController who)
    {
        PlayerController PC = who;

        // The tornado prefab is loaded on every transform and is not destroyed here.
        GameObject prefab = Instantiate(Resources.Load<GameObject>("FX/Player/Fx_Momo_MP_Tornado")) as GameObject;
        prefab.transform.position = PC.transform.position;

        Timer.CreateModalTimer(MP_TRANSFORM_DELAY, delegate
        {
            // Spawn the hoop.
            WonderHoop hoop = PlayerProjectile.SpawnHoop(PC.playerID);
            PC.hoop = hoop;
            hoop.enteredPlayer = PC.playerID;
            hoop.transform.localPosition = Vector3.zero;
            WonderHoopTracker tracker = GetHoopTracker(PC.playerID);
            tracker.AssignHoop(hoop.gameObject);

            // Multiplayer skips the flash and unpauses right after the hoop is assigned.
            PauseManager.UnpauseAll();
        });
    }

    WonderHoopTracker GetHoopTracker(Players id)
    {
        switch (id)
        {
            case Players.One: return WonderHoopTracker.instance;
            case Players.Two: return WonderHoopTracker.instance2;
                
            default:
                // Unknown ids fall back to player one's tracker.
                return WonderHoopTracker.instance;
        }
    }

    #endregion

    //================================================================================
    // Event manipulation
    //================================================================================

    #region Event Control

    public void SetEvent(Players who, PlayerMessages what)
    {
        // Raising the event waits a frame end, so several events in one frame merge into one mask.
        StartCoroutine(ScheduleEvent(who, what));
    }

    IEnumerator ScheduleEvent(Players who, PlayerMessages what)
    {
        yield return eof;

        // Since we're using bitmasks, we just add it to the total messageset.
        if (currentMessages.ContainsKey(who))
        {
            // Messages for a player with no entry are dropped.
            currentMessages[who] |= what;
        }
    }

    void Update()
    {
        // For every player, check to see which events need to be fired
        // that relate to them.
        foreach (KeyValuePair<Players, PlayerMessages> events in currentMessages)
        {
            // Relies on Nil being the lowest value, so any set flag compares greater.
            if (events.Value > PlayerMessages.Nil)
            {
                FireEvent(events.Key, events.Value);
            }
        }

        // Clear the event lists of the players that have one; an entry is added only with its player.
        if (currentMessages.ContainsKey(Players.One))
        {
            currentMessages[Players.One] = PlayerMessages.Nil;
        }
        if (currentMessages.ContainsKey(Players.Two))
        {
            currentMessages[Players.Two] = PlayerMessages.Nil;
        }
    }

    void FireEvent(Players who, PlayerMessages what)
    {
        PlayerEventReporter reporter;
        if (eventReporters.TryGetValue(who, out reporter))
        {
            foreach (PlayerMessages message in messageList)
            {
                // A combined mask fires each contained message once, in enum order.
                if ((what & message) > PlayerMessages.Nil)
                {
                    reporter.FireEvent(message);
                }
            }
        }
    }

    void RegisterListener(Players who, PlayerMessages what, Action listener)
    {
        PlayerEventReporter reporter;
        if (eventReporters.TryGetValue(who, out reporter))
        {
            reporter.RegisterListener(what, listener);
        }
        else if (who == Players.Any)
        {
            RegisterListener(Players.One, what, listener);
            RegisterListener(Players.Two, what, listener);
        }
    }

    void UnregisterListener(Players who, PlayerMessages what, Action listener)
    {
        PlayerEventReporter reporter;
        if (eventReporters.TryGetValue(who, out reporter))
        {
            reporter.UnregisterListener(what, listener);
        }
        else if (who == Players.Any)
        {
            UnregisterListener(Players.One, what, listener);
            UnregisterListener(Players.Two, what, listener);
        }
    }

    #endregion

    //================================================================================
    // Public methods
    //================================================================================

    /// <summary>
    /// Returns the PlayerController that corresponds to the reference Players object.
    /// </summary>
    /// <returns>PlayerController</returns>
    /// <param name="who"></param>
    public static PlayerController GetPlayer(Players who)
    {
        switch (who)
        {
            case Players.One:
                return Momoko;

            case Players.Two:
            default:
                return MomoMom;
        }
    }

    /// <summary>
    /// Checks whether any player is transformed.
    /// </summary>
    /// <returns><c>true</c>, if player is in wonder form, <c>false</c> otherwise.</returns>
    /// <param name="who">Which player to check.  Pass Players.Any to check if any players are transformed.</param>
    public static bool PlayerInWonderForm(Players who)
    {
        switch (who)
        {
            // Players.Any is handled by its own case below, so this default covers only other
            // values.
            default:
                return false;

            case Players.One:
                return Momoko.form == PlayerForms.WONDER_MOMO;

            case Players.Two:
                // isCoop is checked first so that MomoMom is not read when there is no second
                // player.
                return GameInfo.isCoop && MomoMom.form == PlayerForms.WONDER_MAMA;

            case Players.Any:
                return PlayerInWonderForm(Players.One) || PlayerInWonderForm(Players.Two);
        }
    }

    public static PlayerController GetClosestPlayer(Vector3 from)
    {
        if (GameInfo.isCoop)
        {
            // If the distance for MomoMom is less than Little, she's closer.
            if ((from - MomoMom.transform.position).sqrMagnitude <
                (from - Momoko.transform.position).sqrMagnitude)
            {
                return MomoMom;
            }
        }

        return Momoko;
    }

    public static PlayerController GetFurthestPlayer(Vector3 from)
    {
        if (GameInfo.isCoop)
        {
            // If the distance for MomoMom is greater than Little, she's further.
            if ((from - MomoMom.transform.position).sqrMagnitude >
                (from - Momoko.transform.position).sqrMagnitude)
            {
                return MomoMom;
            }
        }

        return Momoko;
    }

    //================================================================================
    // Static Interface
    //================================================================================

    #region Interface

    /// <summary>
    /// Registers for a specific type of player event broadcast.
    /// </summary>
    /// <param name="who">From whom you are interested in hearing from.</param>
    /// <param name="what">Which kind of event you'd like to listen for.</param>
    /// <param name="listener">Code to execute as a result of the event.</param>
    public static void RegisterForEvent(Players who, PlayerMessages what, Action listener)
    {
        if (_instance)
        {
            _instance.RegisterListener(who, what, listener);
        }
    }

    /// <summary>
    /// Detaches code requesting information about a given player event.
    /// </summary>
    /// <param name="who">From which player you are no longer hearing.</param>
    /// <param name="what">Which event you'd like to stop listening for.</param>
    /// <param name="listener">Code to cease executing as a result of an event.</param>
    public static void UnregisterForEvent(Players who, PlayerMessages what, Action listener)
    {
        if (_instance)
        {
            _instance.UnregisterListener(who, what, listener);
        }
    }

    #endregion

}
