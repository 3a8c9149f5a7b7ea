/*
 * Runs one shot of a reused ball object. OnEnable resets the per-shot flags, and the trigger and
 * collision callbacks grade the shot as the ball passes the named colliders. When the ball hits
 * "OutSide", disable turns that grade into results. In single mode, disable updates score, combo,
 * ball counts and PlayerPrefs itself, then calls the parent ControllerScript's OnShotDone. In
 * multi mode it only passes ballAdd to StaticScript.multi.BallDisable. The trail effect state
 * lives in StaticScript, so a perfect shot keeps the effect running into the next activation.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class BallScript : MonoBehaviour
{
    public GameObject objCot;
    public GameObject objDuoi;

    /// <summary>
    /// is2Score starts true on each activation and is cleared by touching the solid "Tren"
    /// collider, which turns a later "Duoi" pass from 2 points into 1; ballAdd holds the grade that
    /// disable consumes (0 miss, 1 normal, 2 perfect).
    /// </summary>
    private bool is2Score;
    private int ballAdd = 0;
    private bool isFirstGround = false;
    /// <summary>
    /// isCheck locks grading after the first decisive trigger; isDismissCheck records that "Check"
    /// was entered first, which stops a later "Tren" trigger from locking the shot.
    /// </summary>
    private bool isCheck = false;
    private bool isDismissCheck = false;
    public GameObject objEffRo;
    public Text objEffCombo;
    public GameObject objEffPerfect;
    public Text objEffScore;
    public Sprite[] sprBall;
    public ParticleSystem parPerfect;
    public GameObject objGem;
    public GameObject txtBallAdd;
    private bool isSoundCheck = true;

    private void OnEnable()
    {
        // Clearing isDisable re-arms disable for this activation; without it a reused ball would
        // never be scored again.
        isDisable = false;

        isDismissCheck = false;
        is2Score = true;
        ballAdd = 0;
        // The collider on objDuoi stays off until the ball enters a "Check" trigger.
        objDuoi.GetComponent<BoxCollider2D>().enabled = false;
        isCheck = false;
        isSoundCheck = true;
        // The trail restarts at the ball only if the previous shot left the effect flag set, as a
        // perfect shot does.
        if (StaticScript.objEffectball != null)
        {
            if (StaticScript.isActiveEffectBall == true)
            {
                StaticScript.objEffectball.transform.localPosition = Vector3.zero;
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
            }
        }
    }

    public void ChangeSpriteBall(int typeBall)
    {
        // typeBall must be a valid index into sprBall.
        GetComponent<SpriteRenderer>().sprite = sprBall[typeBall];
    }

    public Rigidbody2D rigid;

    void Update()
    {
        // Plays sound 5 once per activation, on the first frame the ball is moving down below y =
        // -0.4; disable and OnEnable re-arm it.
        if (isSoundCheck == true)
        {
            if (rigid.velocity.y < 0)
            {
                if (transform.position.y < -0.4f)
                {
                    isSoundCheck = false;
                    StaticScript.AddSound(5);
                }
            }
        }
    }

    private bool isDisable = false;
    private void disable()
    {
        // The isDisable guard makes the scoring below run at most once per activation.
        if (isDisable == false)
        {
            isDisable = true;
            isDismissCheck = false;
            objDuoi.GetComponent<BoxCollider2D>().enabled = false;
            isSoundCheck = true;
            isCheck = false;
            gameObject.SetActive(false);
            GetComponent<Rigidbody2D>().simulated = false;
            if (StaticScript.isMulti == false)
            {
                objGem.SetActive(false);
                // A ballAdd above zero means the ball went through "Duoi". For example, ballAdd 2
                // with combo 3 adds 6 points and raises combo to 4; only the perfect grade also
                // gains one ball, capped at 10.
                if (ballAdd > 0)
                {
                    if (ballAdd == 2)
                    {
                        StaticScript.allBall++;
                        txtBallAdd.SetActive(false);
                        txtBallAdd.GetComponent<Text>().text = "+1";
                        txtBallAdd.SetActive(true);
                    }
                    if (StaticScript.allBall >= 10)
                    {
                        StaticScript.allBall = 10;
                    }
                    int add = ballAdd * StaticScript.combo;
                    objEffScore.text = "+" + add;
                    objEffScore.gameObject.SetActive(true);
                    StaticScript.score += add;
                    StaticScript.combo++;

                    // Level, Score, Combo, Best and Effect are written to PlayerPrefs after every
                    // scoring shot, so progress persists between sessions.
                    PlayerPrefs.SetInt("Level", StaticScript.level);
                    PlayerPrefs.SetInt("Score", StaticScript.score);
                    PlayerPrefs.SetInt("Combo", StaticScript.combo);
                    if (StaticScript.best < StaticScript.score)
                    {
                        StaticScript.best = StaticScript.score;
                        PlayerPrefs.SetInt("Best", StaticScript.best);
                    }
                    if (StaticScript.isActiveEffectBall == true)
                    {
                        PlayerPrefs.SetInt("Effect", 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Effect", 0);
                    }
                }
                else
                {
                    // A miss costs one ball, shows "-1" and resets combo to 1.
                    StaticScript.allBall--;
                    txtBallAdd.SetActive(false);
                    txtBallAdd.GetComponent<Text>().text = "-1";
                    txtBallAdd.SetActive(true);
                    StaticScript.combo = 1;

                    PlayerPrefs.SetInt("Combo", 1);
                }
                // Every finished single-mode shot uses up one ballLeft, scored or not, before the
                // controller is told the shot is done.
                StaticScript.ballLeft--;

                PlayerPrefs.SetInt("BallLeft", StaticScript.ballLeft);
                PlayerPrefs.SetInt("AllBall", StaticScript.allBall);


                transform.parent.GetComponent<ControllerScript>().OnShotDone();
                is2Score = true;
            }
            else
            {
                // In multi mode all scoring is left to StaticScript.multi, which receives only the
                // grade.
                StaticScript.multi.BallDisable(ballAdd);
            }
            StaticScript.controller.UpdateScore();
            // isFirstGround is reset here rather than in OnEnable, so the next activation can fire
            // "isHide" again on its first ground bounce.
            isFirstGround = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matching is by collider name: any name containing "Gem" gives one gem and starts that
        // gem's hide animation, without affecting grading.
        if (collision.name.Contains("Gem"))
        {
            StaticScript.AddSound(3);

            StaticScript.gem += 1;
            PlayerPrefs.SetInt("Gem", StaticScript.gem);
            collision.transform.GetChild(0).gameObject.SetActive(true);
            collision.GetComponent<Animator>().SetTrigger("isHide");
            StaticScript.controller.UpdateScore();
        }
        else if (collision.name.Contains("Check") && isCheck == false)
        {
            // Entering "Check" first enables the lower collider and stops "Tren" from locking the
            // shot.
            isDismissCheck = true;
            objDuoi.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (collision.name == "Tren" && isCheck == false && isDismissCheck == false)
        {
            // Reaching "Tren" before any "Check" locks grading, so ballAdd stays 0, the shot
            // counts as a miss and the trail effect is dropped.
            isCheck = true;
            objDuoi.GetComponent<BoxCollider2D>().enabled = false;
            if(StaticScript.isMulti == false)
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                StaticScript.isActiveEffectBall = false;
            }
        }
        else if (collision.name == "Duoi" && isCheck == false)
        {
            // The first "Duoi" entry grades the shot; setting isCheck stops any later entry from
            // grading again.
            StaticScript.AddSound(11);
            isCheck = true;
            if(StaticScript.isMulti == false)
            {
                if (is2Score == true)
                {
                    StaticScript.AddSound(6);
                    StaticScript.objEffectball.transform.localPosition = Vector3.zero;
                    StaticScript.objEffectball.GetComponent<ParticleSystem>().Play();
                    parPerfect.Play();
                    objCot.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "3", false);
                    objCot.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "2", true, 0);
                    // Random.Range with int arguments excludes the upper bound, so this picks
                    // animation "4", "5" or "6" before queuing "7"; the normal branch picks "1" to
                    // "3".
                    objDuoi.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, Random.Range(4, 7).ToString(), false);
                    objDuoi.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "7", false, 0);
                    StaticScript.isActiveEffectBall = true;

                    StaticScript.controller.ActiveCot();

                    objEffRo.SetActive(true);
                    ballAdd = 2;
                    objEffPerfect.SetActive(true);
                }
                else
                {
                    objDuoi.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, Random.Range(1, 4).ToString(), false);
                    objDuoi.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "7", false, 0);
                    StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                    StaticScript.isActiveEffectBall = false;
                    ballAdd = 1;
                }
                // The label shows combo before disable increments it, for example "COMBO\nX3" when
                // combo is 3.
                if (StaticScript.combo > 1)
                {
                    objEffCombo.text = "COMBO\nX" + StaticScript.combo;
                    objEffCombo.gameObject.SetActive(true);
                }
            }
            else
            {
                objDuoi.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, Random.Range(1, 4).ToString(), false);
                objDuoi.GetComponent<SkeletonAnimation>().AnimationState.AddAnimation(0, "7", false, 0);
                ballAdd = 1;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Cot")
        {
            StaticScript.AddSound(0);

            // The spin opposes horizontal motion: moving right at 3 units per second applies a
            // torque of -6, which turns the ball clockwise.
            rigid.AddTorque(-rigid.velocity.x * 2);
            if (StaticScript.isMulti == false && isCheck == false)
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                StaticScript.isActiveEffectBall = false;
            }
        }
        else if (collision.gameObject.name == "Tren" && isCheck == false)
        {
            StaticScript.AddSound(0);
            rigid.AddTorque(-rigid.velocity.x * 2);
            // Touching the solid "Tren" before grading downgrades a later "Duoi" pass to 1 point.
            is2Score = false;

            if(StaticScript.isMulti == false)
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                StaticScript.isActiveEffectBall = false;
            }
        }
        else if(collision.gameObject.name == "OutSide")
        {
            // Hitting "OutSide" ends the shot, and disable applies the result.
            GetComponent<Animator>().SetTrigger("isDefault");
            if (StaticScript.isMulti == false && isCheck == false)
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                StaticScript.isActiveEffectBall = false;
            }
            disable();
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Ground")
        {
            StaticScript.AddSound(0);
            if(StaticScript.isMulti == false && isCheck == false)
            {
                StaticScript.objEffectball.GetComponent<ParticleSystem>().Stop();
                StaticScript.isActiveEffectBall = false;
            }
            // The "isHide" trigger fires only on the first ground exit while the ball is active in
            // the hierarchy.
            if (isFirstGround == false && gameObject.activeInHierarchy)
            {
                isFirstGround = true;
                GetComponent<Animator>().SetTrigger("isHide");
            }
            rigid.AddTorque(-rigid.velocity.x * 2);
        }
    }
}
