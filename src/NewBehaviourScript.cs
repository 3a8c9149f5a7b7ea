using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    // Use this for initialization

    private void OnEnable () {
        // Each enable hides the object again 2 seconds later.
        Invoke ("abc", 2f);
    }

    void abc () {
        gameObject.SetActive (false);
    }
}
