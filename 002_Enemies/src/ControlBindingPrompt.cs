/*
 * Countdown prompt shown while a control is rebound. It either hands the rebind to cInput's key
 * scanning or listens for a key or joystick axis itself, then reopens the input menu it came from
 * and closes. The cInput overload pairs timedChangeKey with Countdown and returns to
 * OptionsInputWindow. The PlayerInputSettings overload runs timedChangeBinding and returns to
 * InputPCWindow. Both show the seconds left in the child TextMesh and give up after bindTime.
 */
using UnityEngine;
using System.Collections;

public class ControlBindingPrompt : UIWindow
{

    private TextMesh countText;

    public float bindTime = 5f;

    protected override void OnAwake() {
        base.OnAwake();
        // The first TextMesh found among the children receives the countdown digits.
        countText = GetComponentInChildren<TextMesh>();
    }

    public void OpenControlPrompt(InputAction inputAction, Players player, HardwareInputType device)
    {
        OpenWindow();

        // The keyboard maps to controller 1 and gamepads to 2. The flags are then set opposite:
        // controls1 false and controls2 true for the keyboard, and the reverse for a gamepad.
        int deviceInt = 1;

        if (device == HardwareInputType.Gamepads)
            deviceInt = 2;

        bool controls1 = true;
        bool controls2 = true;

        if (deviceInt == 1)
        {
            controls2 = true;
            controls1 = false;
        }
        else
        {
            controls2 = false;
            controls1 = true;
        }

        // The cInput action name is the action followed by the 1-based player number. For example,
        // action "Jump" for a player that casts to 0 becomes "Jump1".
        string keys = inputAction.ToString() + ((int)player + 1);

        StartCoroutine(timedChangeKey(keys, deviceInt, controls1, controls2));

    }

    public void OpenControlPrompt(InputAction inputAction, PlayerInputSettings inputSettings)
    {
        OpenWindow();

        StartCoroutine(timedChangeBinding(inputAction, inputSettings));
    }

    public IEnumerator timedChangeBinding(InputAction action, PlayerInputSettings controlBinding) {
        // Waiting one frame first means a key pressed in the frame the prompt opened is no longer
        // reported by Input.anyKeyDown below.
        yield return 0;

        float t = 0f;

        string key = "";

        while (t < bindTime) {
            t += Time.deltaTime;
            // Shows whole seconds left, rounded up: with bindTime 5 and 0.3 s gone it shows 5.
            countText.text = string.Empty + Mathf.CeilToInt(bindTime - t);
            if (Input.anyKeyDown) {
                key = MomoInput.FetchUsedKey();
                // Every "Joystick" substring is removed, so "Joystick1Button0" becomes "1Button0".
                key = key.Replace("Joystick", string.Empty);
                controlBinding.ChangeBinding(action, key);
                break;
            } else {
                bool gotKey = false;
                // Joysticks 1 to 4 and axes 1 to 10 are polled, and the first axis off centre
                // becomes the binding. It is signed by direction and carries no joystick number:
                // Joy2 Axis 3 at -0.5 gives "Axis 3-". The gotKey flag breaks both loops and then
                // the timing loop.
                for (int i = 1; i < 5; i++) {
                    for (int j = 1; j < 11; j++) {
                        if (Input.GetAxis("Joy" + i + " Axis " + j) > 0) {
                            gotKey = true;
                            string axis = "Axis " + j + "+";
                            controlBinding.ChangeBinding(action, axis);
                            break;
                        } else if (Input.GetAxis("Joy" + i + " Axis " + j) < 0) {
                            gotKey = true;
                            string axis = "Axis " + j + "-";
                            controlBinding.ChangeBinding(action, axis);
                            break;
                        }
                    }
                    if (gotKey) {
                        break;
                    }
                }
                if (gotKey) {
                    break;
                }
            }
            yield return null;
        }
        yield return 0;

        // Reached both after a new binding and after timing out with none. In either case the
        // prompt reopens InputPCWindow, refreshes its names and closes.
        MainMenu menu = GameUI.instance as MainMenu;
        menu.OpenWindow("InputPCWindow");
        menu.activeWindow = menu.GetWindow("InputPCWindow");
        (menu.activeWindow as InputPCMenu).SetInputNames();


        CloseWindow();

    }

    private IEnumerator timedChangeKey(string action, int controllerNo, bool controls1 = true, bool controls2 = true) {

        yield return 0;

        // The flags chosen in OpenControlPrompt go to cInput.ChangeKey, after which Countdown runs
        // the timer alongside cInput's scan.
        cInput.ChangeKey(action, controllerNo, false, false, controls1, controls1, controls2);
        StartCoroutine(Countdown());
        yield return null;

    }

    private IEnumerator Countdown() {
        float currentCountDownSeconds = 0;

        while (currentCountDownSeconds < bindTime) {
            currentCountDownSeconds += Time.deltaTime;
            countText.text = string.Empty + Mathf.CeilToInt(bindTime - currentCountDownSeconds);
            // Ends early once cInput.scanning turns false.
            if (!cInput.scanning) {
                break;
            }
            yield return null;
        }

        // CancelScanning runs on both the early and the timed-out path, so a scan still pending at
        // timeout is stopped before the options input window reopens.
        cInput.CancelScanning();
        yield return null;
        MainMenu menu = GameUI.instance as MainMenu;
        menu.OpenWindow("OptionsInputWindow");
        menu.activeWindow = menu.optionsInputWindow;
        (menu.optionsInputWindow as OptionsInputWindow).SetInputNames();
        CloseWindow();

    }

}
