using UnityEngine;

/// <summary>
/// Portal a WarudemonModoki arrives through: it plays the opening for where it stands (in the
/// air, at the top of the screen or on the floor) and removes itself once that has played.
/// </summary>
public class ModokiPortal : MonoBehaviour
{
    public enum SpawnLocation
    {
        floating,
        ceiling,
        floor
    }

    public float portalTime = 1.5f;

    public void SpawnPortal(SpawnLocation spawnLocation)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            animator.Play(spawnLocation.ToString());
        }
        Destroy(gameObject, portalTime);
    }
}
