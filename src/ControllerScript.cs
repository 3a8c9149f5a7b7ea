/*
 * Places a ball, and on roughly half the rounds a gem to its left, at a level-dependent random
 * spot, lets the player drag from the ball while dots preview the arc, and on release launches the
 * ball's Rigidbody2D. The StaticScript flags isTouch, isTouched and isDoneTouched gate input: the
 * placement methods re-arm them and the mouse callbacks consume them. Run state lives in
 * StaticScript and is mirrored to PlayerPrefs, including the ball spot under "Posball", so a
 * reopened session resumes the same shot. OnShotDone then starts the next stage, places a new
 * ball, or calls CheckGameOver, which may offer a video-ad continue before GameOver resets the
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class ControllerScript : MonoBehaviour {
    /// <summary>
    /// Drag start in world space; dir is this point minus the current pointer, so dragging right
    /// aims the shot left.
    /// </summary>
    Vector2 posMouseDown;
    Vector2 posMouseMove;
    Vector2 dir;
    float distance;
    /// <summary>
    /// How many preview dots, children of line, are shown; set from the level before each ball.
    /// </summary>
    int countLine = 40;
    /// <summary>
    /// Launch origin used by PlotTrajectoryAtTime, kept equal to where the ball was last placed.
    /// </summary>
    Vector2 posBall = new Vector2(0, 0);

    public GameObject dot;
    public GameObject objGem;
    public GameObject objBall;
    public GameObject touch;
    public Transform line;
    public GameObject objCvPlay;
    public Text txtBest;
    public Text txtScore;
    public Text txtGem;
    public Text txtGemMenu;
    public Text txtBall;
    public Text txtBallLeft;
    public Text txtLevel;
    public GameObject cvGameover;
    public Text txtScoreOver;
    public Text txtBestOver;
    public Text txtStageOver;
    public GameObject objBtnRewardOver;
    public GameObject cvAsdAdsBall;
    public GameObject cvStart;
    public GameObject cvRating;
    public GameObject objCot;
    public GameObject objEffHand;

    void OnEnable()
    {
        objEffHand.SetActive(true);
    }

    void EnableEffectHand()
    {
        objEffHand.SetActive(true);
    }

    /// <summary>
    /// Fewer preview dots as the level rises: 40 at level 1, 5 fewer per level down to 10 at levels
    /// 7 and 8, then 8 for any other level, including 0 or below.
    /// </summary>
    void GetCountLine()
    {
        switch (StaticScript.level)
        {
            case 1: countLine = 40; break;
            case 2: countLine = 35; break;
            case 3: countLine = 30; break;
            case 4: countLine = 25; break;
            case 5: countLine = 20; break;
            case 6: countLine = 15; break;
            case 7: countLine = 10; break;
            case 8: countLine = 10; break;
            default: countLine = 8; break;
        }
    }

    /// <summary>
    /// Height is random in [-1.7, 1.4]; the horizontal band depends on the level, and levels
    /// outside 1 to 8 use the widest band.
    /// </summary>
    Vector3 GetPosBall()
    {
        Vector3 posBall = new Vector3(0, UnityEngine.Random.Range(-1.7f, 1.4f));
        switch (StaticScript.level)
        {
            case 1: posBall.x = UnityEngine.Random.Range(-3.7f, -1.4f); break;
            case 2: posBall.x = UnityEngine.Random.Range(-3.7f, 1.8f); break;
            case 3: posBall.x = UnityEngine.Random.Range(-3.7f, 1.8f); break;
            case 4: posBall.x = UnityEngine.Random.Range(-3.7f, 4.7f); break;
            // Level 5 redraws until the value falls outside (-1.4, 1.8), so the ball sits in a
            // left or a right band but not the middle; for example 0.5 is redrawn and 2.0 is kept.
            case 5:
                float f = UnityEngine.Random.Range(-3.7f, 4.7f);
                while (f > -1.4f && 1.8 > f)
                {
                    f = UnityEngine.Random.Range(-3.7f, 4.7f);
                }
                posBall.x = f;
                break;
            case 6: posBall.x = UnityEngine.Random.Range(-1.4f, 4.7f); break;
            case 7: posBall.x = UnityEngine.Random.Range(-3.7f, 1.8f); break;
            case 8: posBall.x = UnityEngine.Random.Range(-1.4f, 4.7f); break;
            default: posBall.x = UnityEngine.Random.Range(-3.7f, 4.7f); break;
        }
        return posBall;
    }

    public void CreateBall(bool isFirst = false)
    {
        // The ball is hidden and its body stopped and unsimulated so it hangs in place until
        // OnMouseUp launches it.
        objBall.SetActive(false);
        // The hand hint comes back after 5 seconds without input; OnMouseDown cancels this.
        Invoke("EnableEffectHand", 5.0f);
        if (!objCvPlay.activeInHierarchy) { objCvPlay.SetActive(true); }
        DeactiveCot();
        GetCountLine();
        objBall.GetComponent<Rigidbody2D>().simulated = false;
        objBall.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        objBall.GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
        // With no saved spot a new one is rolled and stored as two 2-decimal numbers joined by
        // 'x', e.g. (-2.35, 0.7) becomes "-2.35x0.70"; otherwise the stored text is split on 'x'
        // and parsed back, so a resumed session shows the same shot.
        if (PlayerPrefs.GetString("Posball") == string.Empty)
        {
            posBall = GetPosBall();
            string key = string.Format("{0:0.00}", posBall.x) + "x" + string.Format("{0:0.00}", posBall.y);
            PlayerPrefs.SetString("Posball", key);
        }
        else
        {
            string key = PlayerPrefs.GetString("Posball");
            string[] valueposBall = key.Split('x');
            posBall = new Vector2(float.Parse(valueposBall[0]), float.Parse(valueposBall[1]));
        }
        txtBall.text = StaticScript.ballLeft + "/10";
        // The first countLine of 40 dot children are shown and the rest hidden, so line needs at
        // least 40 children.
        for (int i = 0; i < 40; i++)
        {
            if (i < countLine)
            {
                line.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                line.GetChild(i).gameObject.SetActive(false);
            }
        }
        objBall.transform.position = posBall;
        objBall.SetActive(true);
        // The preview stays hidden until OnMouseDrag sees a valid aim.
        line.gameObject.SetActive(false);
        // Integer Range(0, 2) returns 0 or 1, so a gem appears about half the time, between x -5.5
        // and half a unit left of the ball, and between the ball's height and 2.0.
        int randomHaveGem = UnityEngine.Random.Range(0, 2);
        if (randomHaveGem == 0)
        {
            float x = UnityEngine.Random.Range(-5.5f, posBall.x - 0.5f);
            float y = UnityEngine.Random.Range(posBall.y, 2.0f);
            objGem.transform.position = new Vector2(x, y);
            objGem.SetActive(true);
        }
        else { objGem.SetActive(false); }
        // These two flags let OnMouseDown start a new drag, provided isTouch is also set.
        StaticScript.isTouched = false;
        StaticScript.isDoneTouched = true;
        UpdateScore();
        // On a stage's first ball with no balls left, the game-over check runs at once.
        if (isFirst)
        {
            if (StaticScript.allBall <= 0)
            {
                CheckGameOver();
            }
        }
    }

    /// <summary>
    /// Places the ball like CreateBall but from level bands (up to 5, up to 15, up to 30, above),
    /// without reading or writing the saved spot.
    /// </summary>
    public void RandomPosBall()
    {
        objBall.SetActive(false);
        Invoke("EnableEffectHand", 5.0f);
        DeactiveCot();
        objBall.GetComponent<Rigidbody2D>().simulated = false;
        objBall.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        objBall.GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
        float x = 0;
        float y = UnityEngine.Random.Range(-1.7f, 1.4f);
        if (StaticScript.level <= 5)
        {
            x = UnityEngine.Random.Range(-3.7f, -1.4f);
        }
        else if (StaticScript.level <= 15)
        {
            x = UnityEngine.Random.Range(-3.7f, 1.8f);
        }
        else if (StaticScript.level <= 30)
        {
            x = UnityEngine.Random.Range(-0.6f, 4.8f);
        }
        else
        {
            x = UnityEngine.Random.Range(-1.7f, 4.8f);
        }
        UpdateScore();
        // Overwrites the count set by UpdateScore with the total balls and puts that text 0.7
        // units below the ball.
        txtBall.text = "x" + StaticScript.allBall;
        txtBall.transform.position = new Vector2(x, y - 0.7f);
        // Above level 5 the dot count is 55 minus the level with a floor of 15, e.g. level 12
        // gives 43 and level 45 gives 15; up to level 5 it is 50, so line needs 50 children here.
        if (StaticScript.level > 5)
        {
            countLine = 55 - StaticScript.level;
            if (countLine < 15)
            {
                countLine = 15;
            }
        }
        else
        {
            countLine = 50;
        }
        for (int i = 0; i < 50; i++)
        {
            if (i < countLine)
            {
                line.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                line.GetChild(i).gameObject.SetActive(false);
            }
        }
        posBall = new Vector2(x, y);
        objBall.transform.position = posBall;
        objBall.SetActive(true);
        line.gameObject.SetActive(false);
        int randomHaveGem = UnityEngine.Random.Range(0, 2);
        if (randomHaveGem == 0)
        {
            float x1 = UnityEngine.Random.Range(-5.5f, x - 0.5f);
            float y1 = UnityEngine.Random.Range(y, 2.0f);
            objGem.transform.position = new Vector2(x1, y1);
            objGem.SetActive(true);
        }
        else { objGem.SetActive(false); }
        StaticScript.isTouched = false;
        StaticScript.isDoneTouched = true;
        // On the last ball with an ad ready, the pending ad continue is cleared and Continue is
        // saved as 1, which makes CheckGameOver go straight to GameOver.
        if (StaticScript.isAdsBall)
        {
            if (StaticScript.allBall == 1)
            {
                if (StaticScript.videoAds.IsLoaded())
                {
                    StaticScript.isAdsBall = false;
                    PlayerPrefs.SetInt("Continue", 1);
                }
            }
        }
    }

    /// <summary>
    /// No balls at all leads to CheckGameOver, an empty stage count starts the next stage, and
    /// otherwise the saved spot is cleared so the same stage gets a freshly rolled ball.
    /// </summary>
    public void OnShotDone()
    {
        if (StaticScript.allBall <= 0)
        {
            CheckGameOver();
        }
        else
        {
            if (StaticScript.ballLeft <= 0)
            {
                // Input stays off while the stage banner plays; EndGameStart turns isTouch back on
                // and calls CreateBall(true).
                StaticScript.isTouch = false;
                StaticScript.isTouched = false;
                StaticScript.isDoneTouched = true;
                PlayerPrefs.DeleteKey("Posball");
                StaticScript.level++;
                StaticScript.ballLeft = 10;
                PlayerPrefs.SetInt("BallLeft", 10);
                PlayerPrefs.SetInt("Level", StaticScript.level);
                cvStart.transform.GetChild(0).GetComponent<Text>().text = "STAGE " + StaticScript.level;
                cvStart.SetActive(true);
                StaticScript.AddSound(14);
            }
            else
            {
                PlayerPrefs.DeleteKey("Posball");
                CreateBall(false);
            }
        }
    }

    public void CheckGameOver()
    {
        StaticScript.isTouch = false;
        StaticScript.isTouched = false;
        StaticScript.isDoneTouched = true;
        // The ad continue is offered only while Continue is 0 and a video is loaded; the spot is
        // cleared so the continued ball gets a new position.
        if (PlayerPrefs.GetInt("Continue") == 0)
        {
            if (StaticScript.videoAds.IsLoaded())
            {
                PlayerPrefs.DeleteKey("Posball");
                cvAsdAdsBall.SetActive(true);
            }
            else
            {
                GameOver();
            }
        }
        else
        {
            GameOver();
        }
    }



    /// <summary>
    /// Shows the final score and best, then resets run state in memory and in PlayerPrefs,
    /// including Continue so the next run may offer an ad again.
    /// </summary>
    public void GameOver()
    {
        StaticScript.AddSound(4);
        CancelInvoke("EnableEffectHand");
        objEffHand.SetActive(false);
        objCvPlay.SetActive(false);
        txtScoreOver.text = StaticScript.score.ToString();
        // The "#,##0" grouping is turned into dots, e.g. 12345 becomes "12.345" where the
        // culture's group separator is a comma.
        txtBestOver.text = StaticScript.best.ToString("#,##0").Replace(",", ".");
        StaticScript.allBall = 10;
        StaticScript.level = 1;
        StaticScript.score = 0;
        StaticScript.combo = 1;
        StaticScript.ballLeft = 10;
        PlayerPrefs.SetInt("AllBall", 10);
        PlayerPrefs.SetInt("BallLeft", 10);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Combo", 1);
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.DeleteKey("Posball");
        PlayerPrefs.DeleteKey("Effect");
        // Every fourth game over shows the rating canvas instead of the game-over canvas: rate 3
        // becomes 4, is reset to 0 and the rating shows.
        StaticScript.rate++;
        if (StaticScript.rate == 4)
        {
            StaticScript.rate = 0;
            cvRating.SetActive(true);
        }
        else
        {
            if (StaticScript.videoAds.IsLoaded())
            {
                objBtnRewardOver.SetActive(true);
            }
            cvGameover.SetActive(true);
        }
        PlayerPrefs.SetInt("Rate", StaticScript.rate);
    }

    /// <summary>
    /// Same reset as GameOver, but with no sound.
    /// </summary>
    public void GameOverNoSound()
    {
        CancelInvoke("EnableEffectHand");
        objEffHand.SetActive(false);
        objCvPlay.SetActive(false);
        txtScoreOver.text = StaticScript.score.ToString();
        txtBestOver.text = StaticScript.best.ToString("#,##0").Replace(",", ".");
        StaticScript.allBall = 10;
        StaticScript.level = 1;
        StaticScript.score = 0;
        StaticScript.combo = 1;
        StaticScript.ballLeft = 10;
        PlayerPrefs.SetInt("AllBall", 10);
        PlayerPrefs.SetInt("BallLeft", 10);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Combo", 1);
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.DeleteKey("Posball");
        PlayerPrefs.DeleteKey("Effect");
        StaticScript.rate++;
        if (StaticScript.rate == 4)
        {
            StaticScript.rate = 0;
            cvRating.SetActive(true);
        }
        else
        {
            if (StaticScript.videoAds.IsLoaded())
            {
                objBtnRewardOver.SetActive(true);
            }
            cvGameover.SetActive(true);
        }
        PlayerPrefs.SetInt("Rate", StaticScript.rate);
    }

    void OnMouseDown()
    {
        // Zeroing distance makes a tap without a drag fail the launch check in OnMouseUp.
        distance = 0;
        CancelInvoke("EnableEffectHand");
        objEffHand.SetActive(false);
        // A drag starts only if input is on, no drag is in progress and the previous shot is done.
        if (StaticScript.isTouch && !StaticScript.isTouched && StaticScript.isDoneTouched)
        {
            StaticScript.isTouched = true;
            StaticScript.isDoneTouched = false;
            posMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            posMouseMove = posMouseDown;
            touch.transform.position = posMouseDown;
            touch.SetActive(true);
        }
    }

    void OnMouseDrag()
    {
        if (StaticScript.isTouched)
        {
            Vector2 tempMouseMove = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Work is skipped unless a coordinate changed at two decimals, so tiny pointer jitter
            // does not redraw the dots.
            if (tempMouseMove.x.ToString("0.00") != posMouseMove.x.ToString("0.00") || tempMouseMove.y.ToString("0.00") != posMouseMove.y.ToString("0.00"))
            {
                dir.x = posMouseDown.x - tempMouseMove.x;
                dir.y = posMouseDown.y - tempMouseMove.y;
                distance = Vector2.Distance(posMouseDown, tempMouseMove);
                // A valid aim has the pointer right of the start and more than one unit away;
                // distance is capped at distanceMax and dots are placed every 1/30 s of flight.
                if (dir.x < 0 && distance > 1.0f)
                {
                    if (distance >= StaticScript.distanceMax)
                    {
                        distance = StaticScript.distanceMax;
                    }
                    posMouseMove = tempMouseMove;
                    for (int i = 0; i < countLine; i++)
                    {
                        line.GetChild(i).position = PlotTrajectoryAtTime(i / 30.0f);
                    }
                    line.gameObject.SetActive(true);
                }
                else
                {
                    line.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnMouseUp()
    {
        if (StaticScript.isTouched)
        {
            StaticScript.isTouched = false;
            // Launch velocity is dir times distance, so below the cap its size is the drag length
            // squared, e.g. dir (-2, 1) gives distance 2.236 and velocity (-4.47, 2.24). A
            // rejected release re-arms the hint and sets isDoneTouched so another drag may start;
            // a launch leaves it false until a new ball is placed.
            if (dir.x < 0 && distance > 1.0f)
            {
                if (distance >= StaticScript.distanceMax)
                {
                    distance = StaticScript.distanceMax;
                }
                StaticScript.AddSound(7);
                objBall.GetComponent<Rigidbody2D>().simulated = true;
                objBall.GetComponent<Rigidbody2D>().velocity = dir * distance;
                objBall.GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
                // Integer Range adds a random spin from -15 to 14.
                objBall.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-15, 15));
                if (StaticScript.isActiveEffectBall)
                {
                    StaticScript.objEffectball.transform.localPosition = Vector3.zero;
                    StaticScript.objEffectball.GetComponent<ParticleSystem>().Play();
                }
            }
            else
            {
                Invoke("EnableEffectHand", 5.0f);
                StaticScript.isDoneTouched = true;
            }
        }
        touch.SetActive(false);
        line.gameObject.SetActive(false);
    }

    /// <summary>
    /// Projectile position p0 + v t + g t²/2 with v equal to the launch velocity from OnMouseUp,
    /// the displacement scaled by 0.99 in x and 0.98 in y; at time 0 the dot sits on posBall.
    /// </summary>
    Vector2 PlotTrajectoryAtTime(float time)
    {
        float distanceRateX = 0.99f;
        float distanceRateY = 0.98f;
        float posX = posBall.x + ((dir.x * distance) * time + Physics2D.gravity.x * time * time * .5f) * distanceRateX;
        float posY = posBall.y + ((dir.y * distance) * time + Physics2D.gravity.y * time * time * .5f) * distanceRateY;

        return new Vector2(posX, posY);
    }

    public void UpdateScore()
    {
        // Best uses the same dot grouping as GameOver.
        txtBest.text = StaticScript.best.ToString("#,##0").Replace(",", ".");
        txtScore.text = StaticScript.score.ToString();
        txtGem.text = StaticScript.gem.ToString();
        txtGemMenu.text = StaticScript.gem.ToString();
        txtBall.text = StaticScript.ballLeft + "/10";
        txtBallLeft.text = StaticScript.allBall.ToString();
        txtLevel.text = StaticScript.level.ToString();
    }

    public void ActiveCot()
    {
        objCot.GetComponent<Animator>().SetTrigger("isActive");
    }

    /// <summary>
    /// Called whenever a ball is placed, returning objCot's animator to its idle state.
    /// </summary>
    public void DeactiveCot()
    {
        objCot.GetComponent<Animator>().SetTrigger("isIdle");
    }

    /// <summary>
    /// Parks objCot at x -10.75 and pauses the ball's particle child; the coroutine then waits 2 s,
    /// slides objCot to x -5.25 over 2 s with iTween, and resumes particles only if the ball effect
    /// is active.
    /// </summary>
    public void AnimationOnStartGame()
    {
        if (objBall.transform.childCount > 0)
        {
            objBall.transform.GetChild(0).GetComponent<ParticleSystem>().Pause();
        }
        objCot.transform.position = new Vector3(-10.75f, -0.35f);
        StartCoroutine(AnimationStartGame());
    }

    IEnumerator AnimationStartGame()
    {
        yield return new WaitForSeconds(2.0f);
        StaticScript.AddSound(10);
        iTween.MoveTo(objCot, new Vector3(-5.25f, -0.35f), 2.0f);
        objBall.GetComponent<Animator>().SetTrigger("isActive");
        if (objBall.transform.childCount > 0)
        {
            if (StaticScript.isActiveEffectBall)
            {
                objBall.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            }
            else
            {
                objBall.transform.GetChild(0).GetComponent<ParticleSystem>().Pause();
            }
        }
    }
}
