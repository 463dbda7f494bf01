/*
 * Audio options sub-window whose open and close only call the base.
 */
using UnityEngine;

public class OptionsAudioWindow : SubOptionsWindow{
    public override void OnOpen(){
        base.OnOpen();
    }

    public override void OnClose(){
        base.OnClose();
    }
}
