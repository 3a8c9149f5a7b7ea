/*
 * Hides its own game object two seconds after each time it is enabled.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    // Use this for initialization

    private void OnEnable () {
        Invoke ("Hide", 2f);
    }

    void Hide () {
        gameObject.SetActive (false);
    }
}
