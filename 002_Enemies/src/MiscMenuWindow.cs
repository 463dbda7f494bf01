using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this component adds no behaviour.
/// </summary>
public class MiscMenuWindow : MonoBehaviour {
    void Start(){

    }

    // Update is called once per frame
    void Update (){
    }
}
