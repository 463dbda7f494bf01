/*
 * Every frame, this turns its up axis toward the center of the nearest player's base collider.
 */
using UnityEngine;

public class HomingSpawnPoint : MonoBehaviour
{
    private void Update()
    {
        PlayerController closestPlayer = PlayerSpawner.GetClosestPlayer(transform.position);
        Vector3 position = closestPlayer.MoverBase.baseCollider.center;

        transform.up = position - transform.position;
    }
} // EO_CLASS
