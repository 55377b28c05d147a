using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only a label reference for a gift countdown; nothing here sets its text.
/// </summary>
public class Gift : MonoBehaviour {
    public Text countDownTime;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

    }
}
