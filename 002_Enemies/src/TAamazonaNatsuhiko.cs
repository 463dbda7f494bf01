/*
 * Plays a camera-flash sequence on the Animator. Any player's PoseEnter event spawns FXPrefab,
 * fires the camera animation and sets busy. DoFlash plays the flash sound and fades the screen
 * white, and clears busy in the fade's callback.
 */
using UnityEngine;

public class TAamazonaNatsuhiko : MonoBehaviour
{
    Animator anim;
    public GameObject FXPrefab;
    bool _isBusy;

    public bool busy
    {
        get
        {
            return _isBusy;
        }
        private set
        {
            _isBusy = value;
        }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
        Idle();

        PlayerSpawner.RegisterForEvent(Players.Any, PlayerMessages.PoseEnter, OnPlayerPose);
    }

    public void Idle()
    {
        anim.SetTrigger("ToCameraIdle");
    }

    public void CameraShoot()
    {
        GameObject.Instantiate(FXPrefab);
        anim.SetTrigger("ToUseCamera");
        busy = true;
    }

    public void DoFlash()
    {
        SoundPlayer.PlaySound("CameraFlash");
        // busy stays true from CameraShoot until this fade's callback runs.
        ScreenFader.FadeScreen(Color.white, 1, () => { busy = false; });
    }

    void OnPlayerPose()
    {
        CameraShoot();
    }
}
