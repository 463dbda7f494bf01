/*
 * Turns a LaserGate on only while the camera centre is horizontally within offscreenDistance, half
 * the camera width and the gate's spriteX of it. Each re-enable runs the gate's OnEnable, which
 * matches its state to its timer again.
 */
using UnityEngine;

public class LaserGateEnabler : MonoBehaviour
{
    public float offscreenDistance = 0.5f;
    private LaserGate _gate;

    private void Awake()
    {
        _gate = GetComponent<LaserGate>();
    }
    private void Start()
    {
        PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.FinishedLevel, OnLevelFinish);
    }
    private void Update()
    {
        float coneOffscreenDistance = offscreenDistance + GameCamera.instance.halfWidth + _gate.spriteX;
        if (Mathf.Abs(GameCamera.instance.cameraCenterPoint.x - transform.position.x) < coneOffscreenDistance){
            _gate.enabled = true;
        }
        else {
            _gate.enabled = false;
        }
    }
    public void OnLevelFinish()
    {
        _gate.enabled = false;
        enabled = false;
    }
}
