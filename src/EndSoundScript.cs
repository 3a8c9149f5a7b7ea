/*
 * Each time its object is enabled, waits for the length of its AudioSource clip and then turns the
 * object off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndSoundScript : MonoBehaviour {
    private AudioSource audioS;

    private void Awake()
    {
        audioS = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        StartCoroutine(Disable());
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(audioS.clip.length);
        gameObject.SetActive(false);
    }
}
