/*
 * Video options sub-window whose open and close only call the base.
 */
using UnityEngine;

public class OptionsVideoWindow : SubOptionsWindow{
    public override void OnOpen(){
        base.OnOpen();
    }

    public override void OnClose(){
        base.OnClose();
    }
}
