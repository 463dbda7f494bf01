/*
 * Turns a hit into a block when an enemy guard covers the attack area. Otherwise it lands the hit,
 * counts kills and plays the hit sound and the player's voice.
 */
using UnityEngine;

public class PlayerAttack : AttackBase
{
    #region Vars

    private int _pulverizeCount;
    private Players _playerID;
    /// <summary>
    /// One slot is enough, since only whether the overlap count is above zero matters.
    /// </summary>
    private Collider2D[] _overlaps = new Collider2D[1];

    #endregion

    #region Methods

    public void Awake()
    {
        _playerID = GetComponent<PlayerController>().playerID;
    }

    public int pulverizeCount
    {
        get
        { return _pulverizeCount; }
        private set
        { _pulverizeCount = value; }
    }
    public override void EndAttack()
    {
        base.EndAttack();
        pulverizeCount = 0;
    }

    public override void FireAttack(ProxyCollider col)
    {
        Rect attackBounds = attackCollider.bounds;

        Vector2 attackMin = new Vector2(attackBounds.x, attackBounds.y);
        Vector2 attackMax = new Vector2(attackBounds.xMax, attackBounds.yMax);

        // Any EnemyGuard collider inside the attack's bounding box causes a block, and the target
        // still goes into entitiesHit.
        if (Physics2D.OverlapAreaNonAlloc(attackMin, attackMax, _overlaps, 1 << LayerMask.NameToLayer("EnemyGuard")) > 0)
        {
            entitiesHit.Add(col.entity.GetInstanceID());
            col.entity.BlockAttack(currentAttack, AttackingEntity);
        }
        else
        {
            base.FireAttack(col);

            // Counts a kill only for a target whose maximum health is above zero and whose health
            // is now zero or less; EndAttack resets the count.
            if (col.entity.baseStats.maxHealth > 0 && col.entity.baseStats.health <= 0)
            {
                pulverizeCount++;
            }

            SoundPlayer.PlaySound(PlayerSounds.GetActionEntrySound(PlayerSounds.PlayerSoundActions.HitLand));
            SoundPlayer.PlaySound(PlayerSounds.GetActionEntryVoice(PlayerSounds.PlayerSoundActions.HitLand, _playerID));
        }
    }

    public override void EnterTrigger(Collider2D col)
    {
        base.EnterTrigger(col);
    }
    #endregion
}
