using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the text of a prompt; it does not show or hide anything itself.
/// </summary>
public class AlertUI : MonoBehaviour {
    public Text promptText;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void show(string msg) {
        promptText.text = msg;
    }
}
