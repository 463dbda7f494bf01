/*
 * Gives this corpse the dying body's sprite and pose, then fades its alpha to zero over
 * dissolveTime seconds and destroys it; the fade holds while enemies are paused.
 */
using UnityEngine;

/// <summary>
/// WarudemonModoki corpse: takes the pose the body died in and fades it out, then removes itself.
/// </summary>
public class ModokiDissolveController : MonoBehaviour
{
    /// <summary>
    /// Each name must match an Animator state, since SetDissolvePose plays pose.ToString().
    /// </summary>
    public enum DeathPose
    {
        GetHit,
        Rise,
        Apex,
        Falling
    }

    public float dissolveTime = 1.0f;

    private SpriteRenderer sprite;
    private float time;

    public void SetDissolvePose(SpriteRenderer source, DeathPose pose)
    {
        // sprite is found only here, so without this call Update skips the fade but still destroys
        // the object.
        sprite = GetComponentInChildren<SpriteRenderer>();
        if (sprite && source)
        {
            sprite.sprite = source.sprite;
        }
        Animator animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            animator.Play(pose.ToString());
        }
    }

    void Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemies))
            return;

        time += Time.deltaTime;
        if (sprite)
        {
            Color color = sprite.color;
            // Linear fade: with dissolveTime 1, alpha is 0.75 after 0.25 seconds.
            color.a = Mathf.Clamp01(1f - time / dissolveTime);
            sprite.color = color;
        }
        if (time >= dissolveTime)
        {
            Destroy(gameObject);
        }
    }
}
