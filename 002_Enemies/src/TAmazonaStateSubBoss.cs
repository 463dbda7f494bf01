/*
 * Replaces the boss for a while with a summoned sub-boss, taking one entry of subBosses per
 * activation. On enable the boss sprite is hidden and its position saved. StartSubBoss spawns and
 * configures the sub-boss for the current counter, and after subBossDurations[counter] seconds
 * ChangeToIdle fades the screen, removes leftover sound objects, and restores the sprite and
 * position. Disabling the state destroys any spawned instances.
 */
using UnityEngine;

public class TAmazonaStateSubBoss : BossState
{
    public GameObject[] subBosses;
    /// <summary>
    /// Indexed by the same counter as subBosses, so it must have at least as many entries.
    /// </summary>
    public float[] subBossDurations;
    GameObject subBossInstance;
    GameObject subBossInstanceCopy;
    /// <summary>
    /// Kept across activations, so each entry of the state spawns the next sub-boss.
    /// </summary>
    int subBossCounter;
    GameObject sprite;
    Vector3 startPos;

    protected override void Awake()
    {
        base.Awake();
        sprite = _bossObject.transform.FindChild("Sprite").gameObject;
    }

    void OnEnable()
    {
        // Saved so ChangeToIdle can put the boss back where it stood.
        startPos = _bossObject.transform.position;
        sprite.SetActive(false);
        StartSubBoss();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Sub-bosses that are still alive are removed when the state ends.
        if (subBossInstance != null)
        {
            Destroy(subBossInstance);
        }

        if (subBossInstanceCopy != null)
        {
            Destroy(subBossInstanceCopy);
        }
    }

    void StartSubBoss()
    {
        ScreenFader.FadeScreen(Color.white, 1.0f);

        if (subBossCounter == 0)
        {
            // Counter 0 spawns two copies, one at the left anchor and one at the right, each sent
            // to its own anchor.
            Vector3 pos1 = (_theBossEntity as TAmazonaEnemy).anchorLeft.transform.position;
            Vector3 pos2 = (_theBossEntity as TAmazonaEnemy).anchorRight.transform.position;
            subBossInstance = Instantiate(subBosses[subBossCounter], pos1, Quaternion.identity) as GameObject;
            subBossInstanceCopy = Instantiate(subBosses[subBossCounter], pos2, Quaternion.identity) as GameObject;
            subBossInstance.GetComponent<RAmazonaEnemy>().destination = (_theBossEntity as TAmazonaEnemy).anchorLeft;
            subBossInstanceCopy.GetComponent<RAmazonaEnemy>().destination = (_theBossEntity as TAmazonaEnemy).anchorRight;

            // custom stats
            subBossInstance.GetComponent<RAmazonaEnemy>().baseStats.maxHealth = 1000.0f;
            subBossInstance.GetComponent<RAmazonaEnemy>().baseStats.health = 1000.0f;
            subBossInstanceCopy.GetComponent<RAmazonaEnemy>().baseStats.maxHealth = 1000.0f;
            subBossInstanceCopy.GetComponent<RAmazonaEnemy>().baseStats.health = 1000.0f;
            subBossInstance.GetComponent<LookerBase>().SetLookDirection(1);
        }
        else if (subBossCounter == 1)
        {
            // Counter 1 spawns a single sub-boss at the center anchor, forces it into Chomp,
            // lowers it 0.2 units and starts it at 240 of 1000 health.
            subBossInstance = Instantiate(subBosses[subBossCounter], (_theBossEntity as TAmazonaEnemy).anchorCenter.transform.position, Quaternion.identity) as GameObject;
            subBossInstance.GetComponent<TiranoEnemy>().ChangeState(TiranoStates.Chomp);
            subBossInstance.transform.position = (_theBossEntity as TAmazonaEnemy).anchorCenter.transform.position;
            subBossInstance.transform.setY(subBossInstance.transform.position.y - 0.2f);
            subBossInstance.transform.FindChild("BossFSM").GetComponent<TiranoStateChomp>().jumpHeight = 2.0f;

            // custom stats
            subBossInstance.GetComponent<TiranoEnemy>().baseStats.maxHealth = 1000.0f;
            subBossInstance.GetComponent<TiranoEnemy>().baseStats.health = 240.0f;
            subBossInstance.GetComponent<TiranoEnemy>().isPhase2 = true;
        }
        else if (subBossCounter == 2)
        {
            // Counter 2 spawns a sub-boss raised 6.2 units above the center anchor, with a zero
            // intro delay.
            subBossInstance = Instantiate(subBosses[subBossCounter], (_theBossEntity as TAmazonaEnemy).anchorCenter.transform.position, Quaternion.identity) as GameObject;
            var daruma = subBossInstance.GetComponent<DarumaBossEnemy>();

            daruma.ChangeState(DarumaBossStates.intro);
            subBossInstance.transform.setY(subBossInstance.transform.position.y + 6.2f);
            subBossInstance.transform.FindChild("BossFSM").GetComponent<DarumaBossStateIntro>().m_delay = 0.0f;

            // custom stats
            daruma.baseStats.maxHealth = 1000.0f;
            daruma.baseStats.health = 1000.0f;
        }

        // The timer uses the duration for the counter before it is incremented.
        CreateTimer(subBossDurations[subBossCounter], delegate
        {
            ChangeToIdle();
        });

        subBossCounter++;

        // With three entries the counter cycles 0, 1, 2, 0.
        if (subBossCounter >= subBosses.Length)
        {
            subBossCounter = 0;
        }
    }

    protected override void ChangeToIdle()
    {
        ScreenFader.FadeScreen(Color.white, 1.0f);

        // Looks up sound objects by name and destroys any still present after the sub-boss ends.
        if (GameObject.Find("Sound: boss_tirano_fireloop"))
        {
            Destroy(GameObject.Find("Sound: boss_tirano_fireloop"));
        }

        if (GameObject.Find("Sound: Boss_Tirano_Spark"))
        {
            Destroy(GameObject.Find("Sound: Boss_Tirano_Spark"));
        }

        // Shows the boss sprite again and moves the boss back to its position when the state was
        // entered.
        if (sprite != null)
        {
            sprite.SetActive(true);
            _bossObject.transform.position = startPos;
        }

        base.ChangeToIdle();
    }
}
