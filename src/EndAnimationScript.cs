/*
 * Each method ends a step of this object's sequence by hiding or destroying it and passing control
 * on: re-enabling input and starting the countdown, returning to the menu, ending the game after
 * the ad prompt, or placing a stage's first ball with CreateBall(true).
 */
using UnityEngine;
using UnityEngine.UI;

public class EndAnimationScript : MonoBehaviour {
    public GameObject objMenu;
    public Transform controller;
    public Image imgBg;
    public Sprite[] sprBg;
    public Transform mainCam;

    void EndAnimationDisable()
    {
        gameObject.SetActive(false);
    }

    void EndAnimationDisableLoading()
    {
        StaticScript.isTouch = true;
        gameObject.SetActive(false);
        StaticScript.multi.StartTimeDown();
    }

    void EndAnimationDestroyLoading()
    {
        StaticScript.AddSound(9);
        objMenu.SetActive(true);
        Destroy(gameObject, 0.2f);
    }

    void BeginAnimationAddSound()
    {
        StaticScript.AddSound(8);
    }

    void EndGameAskAds()
    {
        gameObject.transform.parent.GetComponent<Animator>().SetTrigger("isHide");
        controller.GetComponent<ControllerScript>().GameOver();
    }

    void EndGameStart()
    {
        gameObject.SetActive(false);
        controller.GetComponent<ControllerScript>().CreateBall(true);
        StaticScript.isTouch = true;
    }

    void ChangeBackground()
    {
        // Integer Range(0, 4) picks an index from 0 to 3, so sprBg needs at least four sprites.
        imgBg.sprite = sprBg[UnityEngine.Random.Range(0, 4)];
    }

    void OnCompleteAnimationGiftActive()
    {
        mainCam.GetComponent<StaticScript>().CompleteAnimationGiftShow();
    }
}
