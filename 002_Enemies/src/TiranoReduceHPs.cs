using UnityEngine;

public class TiranoReduceHPs : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        // Finds the boss by its spawned clone name; if it is not present nothing happens.
        GameObject TiranoClone = GameObject.Find("Tirano(Clone)");
        if(TiranoClone != null)
        {
            TiranoClone.GetComponent<TiranoEnemy>().baseStats.health = 1;
        }
    }
}
