/*
 * Keeps this object's circle collider centred on the game camera and, each frame, sets its radius
 * to the camera's screenDiagonal value.
 */
using UnityEngine;

[RequireComponent(typeof(ProxyCollider))]
public class FullScreenProxyCollider : MonoBehaviour
{
    CircleCollider2D _collider;
    
    void Start()
    {
        _collider = gameObject.GetComponent<CircleCollider2D>();
        transform.parent = GameCamera.instance.transform;
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    void Update()
    {
        // With no CircleCollider2D on this object, _collider stays null and the resize is skipped.
        if (_collider)
        {
            float radius = GameCamera.instance.screenDiagonal;
            _collider.radius = radius;
        }
    }
}
