/*
 * Runs a two-sided, turn-based shooting round in which a drag-and-release aims and launches a
 * ball. Each local gesture is also forwarded through MultiScript, and the other client replays it
 * through MouseDown, MouseDrag and MouseUp. OnStart resets the dots, scores and turn flags. Each
 * shot then ends in BallDisable, or in TimeDown when the countdown runs out. Either one logs the
 * result for the side marked by isShoter, flips isShoter and, when the turn passes to this client,
 * places a random ball position, sends it and restarts the countdown. Once both sides hold five
 * entries, GameOver shows the result and awards gems for a local win.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControllerMultiScript : MonoBehaviour
{


    public GameObject dot;
    public GameObject objBall;
    public GameObject touch;
    public LineRenderer lr;

    public Transform line;

    public GameObject cvRating;

    public Text txtYourScore;
    public Text txtOurScore;

    private bool isTouched;
    private bool isDoneTouched;

    private bool isShoter;


    private List<int> lstyourScore;
    private List<int> lstourScore;


    private int yourScore;
    private int ourScore;

    public Transform tfYourDot;
    public Transform tfOurDot;

    public Sprite[] sprDot;
    public Text txtTurn;
	public Text txtTime;

    private int countLine = 15;

    [HideInInspector]
    public int typeOutBall;

    private int time = 10;

    public GameObject objMultiOver;
    public Image txtWinLoseOver;
    public Sprite[] sprWinLose;
    public Text txtScoreOver;

    public GameObject effWin;

    public GameObject effectHand;

    public GameObject objAddGem;

    public GameObject objTxtDisconect;
    public GameObject maincam;

    public GameObject objCot;

    public MultiScript multiScript;

    /// <summary>
    /// The Inspector value of multiScript is replaced here, so maincam must carry a MultiScript
    /// component before this object is enabled.
    /// </summary>
    private void OnEnable()
    {
        multiScript = maincam.GetComponent<MultiScript>();
    }


    /// <summary>
    /// isDoneTouched takes the value of _isShoter, so only the side that shoots first can begin a
    /// drag.
    /// </summary>
    public void OnStart(bool _isShoter)
    {
        objCot.transform.position = new Vector3(-5.25f, -0.35f);
        StaticScript.AddSound(10);
        CancelInvoking();
        // The line object needs at least 40 children. The first countLine of them (15) act as
        // trajectory dots and the rest stay hidden.
        for (int a = 0; a < 40; a++)
        {
            if (a < countLine)
            {
                line.GetChild(a).gameObject.SetActive(true);
            }
            else
            {
                line.GetChild(a).gameObject.SetActive(false);
            }
        }


        // Each side has five dots, matching the five entries CheckGameOver waits for. sprDot[0]
        // marks a shot not yet taken.
        for (int a = 0; a < 5; a++)
        {
            tfYourDot.GetChild(a).GetComponent<Image>().sprite = sprDot[0];
            tfOurDot.GetChild(a).GetComponent<Image>().sprite = sprDot[0];
        }
        isTouched = false;
        isDoneTouched = _isShoter;
        isShoter = _isShoter;
        lr.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
        touch.SetActive(false);


        lstyourScore = new List<int>();
        lstourScore = new List<int>();
        yourScore = 0;
        ourScore = 0;
        UpdateScore();

        if (_isShoter)
        {
            txtTurn.text = "Your Turn";
        }
        else
        {
            txtTurn.text = StaticScript.ourName + "'s Turn";
        }
    }
    /// <summary>
    /// posBall is the origin used by PlotTrajectoryAtTime, so this must run before any drag preview
    /// is drawn.
    /// </summary>
    public void SetPosBall(Vector2 _posBall)
    {
        posBall = _posBall;
        objBall.transform.position = posBall;
        objBall.SetActive(true);
        objBall.GetComponent<BallScript>().ChangeSpriteBall(StaticScript.selectedBall);
    }

    /// <summary>
    /// These fields are shared by the local input handlers and the mirror methods. dir and distance
    /// from the latest drag feed both the preview arc and the launch velocity.
    /// </summary>
    Vector2 posMouseDown;
    Vector2 posMouseMove;
    Vector2 dir;
    float distance;

    private void OnMouseDown()
    {
        
        effectHand.SetActive(false);
        distance = 0;
        // A drag starts only when input is globally enabled, no drag is in progress and the turn
        // has armed isDoneTouched. Clearing isDoneTouched uses up that arming.
        if (StaticScript.isTouch && isTouched == false && isDoneTouched == true)
        {
            isTouched = true;
            isDoneTouched = false;
            posMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            posMouseMove = posMouseDown;

            touch.transform.position = posMouseDown;
            touch.SetActive(true);
            lr.SetPositions(new Vector3[] { posMouseDown, posMouseDown });
            

            multiScript.MouseDownSend(posMouseDown.x, posMouseDown.y);
        }
    }

    public void MouseDown(Vector2 _posMouseDown)
    {
        posMouseDown = _posMouseDown;

        touch.transform.position = posMouseDown;
        touch.SetActive(true);
        lr.SetPositions(new Vector3[] { posMouseDown, posMouseDown });
    }

    private void OnMouseDrag()
    {
        if (isTouched == true)
        {
            Vector2 tempMouseMove = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Both coordinates are compared as two-decimal strings. A move that rounds to the same
            // hundredths is ignored, which avoids redrawing and resending every frame.
            if (tempMouseMove.x.ToString("0.00") != posMouseMove.x.ToString("0.00") || tempMouseMove.y.ToString("0.00") != posMouseMove.y.ToString("0.00"))
            {
                distance = Vector2.Distance(posMouseDown, tempMouseMove);

                // Only pulls longer than one world unit count, and dir points from the pointer
                // back to the press point. For example, a press at (4,0) and pointer at (6,-1)
                // give dir (-2,1), which passes dir.x < 0, and distance ≈2.24.
                if (distance > 1)
                {
                    dir.x = posMouseDown.x - tempMouseMove.x;
                    dir.y = posMouseDown.y - tempMouseMove.y;
                    if (dir.x < 0)
                    {
                        // posMouseMove is updated only for a valid aim, so the check above
                        // compares against the last drawn aim point.
                        posMouseMove = tempMouseMove;
                        for (int a = 0; a < countLine; a++)
                        {
                            // Dots are sampled every 1/30 s, so 15 dots cover roughly the first
                            // 0.47 s of flight.
                            line.GetChild(a).position = PlotTrajectoryAtTime(a / 30f);
                        }
                        line.gameObject.SetActive(true);
                    }
                    else
                    {
                        line.gameObject.SetActive(false);
                    }
                }
                else
                {
                    line.gameObject.SetActive(false);
                }

                lr.SetPosition(1, tempMouseMove);
                // The raw pointer and distance are sent so that the receiving side recomputes dir
                // itself in MouseDrag.
                multiScript.MouseDragSend(tempMouseMove.x, tempMouseMove.y, distance);

            }
        }
    }
    /// <summary>
    /// Replays the remote shooter's drag. dir is rebuilt from the received point and the
    /// posMouseDown stored by MouseDown, so MouseDown must arrive first.
    /// </summary>
    public void MouseDrag(Vector2 _posMouseMove, float _distance)
    {
        distance = _distance;
        if (_distance > 1)
        {
            dir.x = posMouseDown.x - _posMouseMove.x;
            dir.y = posMouseDown.y - _posMouseMove.y;
            if (dir.x < 0)
            {
                for (int a = 0; a < countLine; a++)
                {
                    line.GetChild(a).position = PlotTrajectoryAtTime(a / 30f);
                }
                line.gameObject.SetActive(true);
            }
            else
            {
                line.gameObject.SetActive(false);
            }
        }
        else
        {
            line.gameObject.SetActive(false);
        }

        lr.SetPosition(1, _posMouseMove);
    }

    /// <summary>
    /// A pull that is too short or aimed the wrong way does not launch. Instead isDoneTouched is
    /// re-armed so the player can try again in the same turn. The release is sent in every case.
    /// </summary>
    private void OnMouseUp()
    {
        if (isTouched == true)
        {
            isTouched = false;
            if (distance > 1)
            {
                if (dir.x < 0)
                {
                    StaticScript.AddSound(7);
                    objBall.GetComponent<Rigidbody2D>().simulated = true;
                    // The speed grows with the square of the pull length. In the example above,
                    // dir (-2,1) times 2.24 gives a velocity of about (-4.47,2.24).
                    objBall.GetComponent<Rigidbody2D>().velocity = dir * distance;
                    objBall.GetComponent<Rigidbody2D>().angularVelocity = 0;
                    // The countdown stops once the ball flies, so only BallDisable can end this
                    // turn.
                    CancelInvoke("TimeDown");
                }
                else
                {
                    isDoneTouched = true;
                }
            }
            else
            {
                isDoneTouched = true;
            }
            multiScript.MouseUpSend(dir.x, dir.y, distance);
        }
        touch.SetActive(false);
        line.gameObject.SetActive(false);
        lr.SetPositions(new Vector3[] { posMouseDown, posMouseDown });
    }

    /// <summary>
    /// Replays a remote release. It launches with the received direction and distance, while the
    /// direction test reads dir as last set by MouseDrag.
    /// </summary>
    public void MouseUp(Vector2 _dir, float _distance)
    {
        if (_distance > 1)
        {
            if (dir.x < 0)
            {
                StaticScript.AddSound(7);
                objBall.GetComponent<Rigidbody2D>().simulated = true;
                objBall.GetComponent<Rigidbody2D>().velocity = _dir * _distance;
                objBall.GetComponent<Rigidbody2D>().angularVelocity = 0;
                CancelInvoke("TimeDown");
            }
        }
        touch.SetActive(false);
        line.gameObject.SetActive(false);
        lr.SetPositions(new Vector3[] { posMouseDown, posMouseDown });
    }

    /// <summary>
    /// Adds the shot to whichever side isShoter marks and then hands the turn over. The dot for the
    /// n-th entry is child n-1. sprDot[1] and sprDot[2] mark a score for each side, and sprDot[3]
    /// marks a zero.
    /// </summary>
    public void BallDisable( int _score)
    {
        CancelInvoke("TimeDown");
        if (isShoter == true)
        {
            isShoter = false;
            yourScore += _score;
            lstyourScore.Add(_score);
            if (_score != 0)
            {
                tfYourDot.GetChild(lstyourScore.Count - 1).GetComponent<Image>().sprite = sprDot[1];
            }
            else
            {
                tfYourDot.GetChild(lstyourScore.Count - 1).GetComponent<Image>().sprite = sprDot[3];
            }
        }
        else
        {
            isShoter = true;
            ourScore += _score;
            lstourScore.Add(_score);
            if (_score != 0)
            {
                tfOurDot.GetChild(lstourScore.Count - 1).GetComponent<Image>().sprite = sprDot[2];
            }
            else
            {
                tfOurDot.GetChild(lstourScore.Count - 1).GetComponent<Image>().sprite = sprDot[3];
            }
        }
        UpdateScore();
        // When the turn passes to this client, the ball is placed at a random point with x in
        // 3..4.8 and y in -1.7..1. The point is sent first so both clients use the same spot.
        if (CheckGameOver() == false)
        {
            if (isShoter == false)
            {
                txtTurn.text = StaticScript.ourName + "'s Turn";
               
            }
            else
            {
                txtTurn.text = "Your Turn";
                isDoneTouched = true;
                float xShot = UnityEngine.Random.Range(3f, 4.8f);
                float yShot = UnityEngine.Random.Range(-1.7f, 1);
                multiScript.ShotSend(xShot, yShot);
                SetPosBall(new Vector2(xShot, yShot));
                StartTimeDown();
            }
            txtTurn.GetComponent<Animator>().SetTrigger("isActive");
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// A turn is starting, so any pending disconnect check is dropped. The hand hint and the
    /// selected ball appear only for the local shooter, and the remote shooter's ball uses
    /// typeOutBall.
    /// </summary>
    public void StartTimeDown()
    {
        CancelInvoke("CheckDisconect");
        if (isShoter == true)
        {
            effectHand.SetActive(true);
            objBall.GetComponent<BallScript>().ChangeSpriteBall(StaticScript.selectedBall);
        }
        else
        {
            objBall.GetComponent<BallScript>().ChangeSpriteBall(typeOutBall);
        }
        // time starts at 11, and InvokeRepeating with zero delay ticks at once. The display
        // therefore shows 10 first and reaches 0 ten seconds later.
        time = 11;
        CancelInvoke("TimeDown");
        InvokeRepeating("TimeDown", 0, 1);
    }

    void TimeDown()
    {
        time--;
        txtTime.text = time.ToString();
        // A timeout logs a zero entry with the sprDot[3] dot but leaves both totals unchanged.
        if (time == 0)
        {
            CancelInvoke("TimeDown");
            isTouched = false;
            isDoneTouched = false;
            touch.SetActive(false);
            line.gameObject.SetActive(false);
            lr.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
            if (isShoter == true)
            {
                isShoter = false;
                lstyourScore.Add(0);
                tfYourDot.GetChild(lstyourScore.Count - 1).GetComponent<Image>().sprite = sprDot[3];
            }
            else
            {
                isShoter = true;
                lstourScore.Add(0);
                tfOurDot.GetChild(lstourScore.Count - 1).GetComponent<Image>().sprite = sprDot[3];
            }
            if (CheckGameOver() == false)
            {
                // This schedules a 15-second disconnect check. On the local-turn branch,
                // StartTimeDown cancels it right away, so it survives only while waiting for the
                // opponent's next turn to start.
                Invoke("CheckDisconect", 15);
                if (isShoter == false)
                {
                    txtTurn.text = StaticScript.ourName + " Turn";
                }
                else
                {
                    txtTurn.text = "Your Turn";
                    isDoneTouched = true;
                    float xShot = UnityEngine.Random.Range(3f, 4.8f);
                    float yShot = UnityEngine.Random.Range(-1.7f, 1);
                    multiScript.ShotSend(xShot, yShot);
                    SetPosBall(new Vector2(xShot, yShot));
                    StartTimeDown();
                }
                txtTurn.GetComponent<Animator>().SetTrigger("isActive");
            }
            else
            {
                GameOver();
            }
        }
    }

    public bool CheckGameOver()
    {
        // The game ends only when both lists hold exactly five entries.
        if (lstourScore.Count == 5 && lstyourScore.Count == 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A higher local score shows sprWinLose[0], adds 5 persisted gems and increments the stored
    /// win count. Otherwise isOut shows the win sprite without gems, a tie shows [1] and a loss
    /// shows [2].
    /// </summary>
    public void GameOver(bool isOut = false)
    {
        CancelInvoke("CheckDisconect");
        StaticScript.AddSound(4);
        // Clearing isTouch blocks OnMouseDown until it is set again elsewhere.
        StaticScript.isTouch = false;
        CancelInvoking();
        if (yourScore > ourScore)
        {
            txtWinLoseOver.sprite = sprWinLose[0];
            StaticScript.gem += 5;
            PlayerPrefs.SetInt("Gem", StaticScript.gem);
            StaticScript.controller.UpdateScore();
            PlayerPrefs.SetInt("Win", PlayerPrefs.GetInt("Win") + 1);

            effWin.SetActive(true);
            objAddGem.SetActive(true);
        }
        else
        {
            if (isOut == true)
            {
                txtWinLoseOver.sprite = sprWinLose[0];
                effWin.SetActive(true);
                objAddGem.SetActive(false);
            }
            else
            {
                objAddGem.SetActive(false);
                if (yourScore != ourScore)
                {
                    txtWinLoseOver.sprite = sprWinLose[2];
                }
                else
                {
                    txtWinLoseOver.sprite = sprWinLose[1];
                }
            }

        }

        txtScoreOver.text = yourScore + ":" + ourScore;
        objMultiOver.SetActive(true);
    }

    private void UpdateScore()
    {
        txtYourScore.text = yourScore.ToString();
        txtOurScore.text = ourScore.ToString();
    }

    Vector2 posBall = new Vector2();
    /// <summary>
    /// Computes posBall + v·t + ½·g·t², with v = dir·distance, then scales the x offset by 0.99 and
    /// the y offset by 0.98. For v = (-4,2), g = (0,-9.81) and t = 0.1, the offsets are (-0.4,
    /// 0.151), which scale to (-0.396, 0.148). The parameter time hides the countdown field.
    /// </summary>
    Vector2 PlotTrajectoryAtTime(float time)
    {
        float deltaX = dir.x * distance * time + Physics2D.gravity.x * time * time * 0.5f;
        float deltaY = dir.y * distance * time + Physics2D.gravity.y * time * time * 0.5f;
        deltaX = posBall.x + deltaX * 0.99f;
        deltaY = posBall.y + deltaY * 0.98f;
        return new Vector2(deltaX, deltaY);
    }

    /// <summary>
    /// Stops the countdown and freezes the ball by turning off its physics simulation and zeroing
    /// both velocities.
    /// </summary>
    public void CancelInvoking()
    {
        CancelInvoke("TimeDown");
        objBall.GetComponent<Rigidbody2D>().simulated = false;
        objBall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        objBall.GetComponent<Rigidbody2D>().angularVelocity = 0;
    }

    /// <summary>
    /// Runs only if no new turn began within 15 s of a timeout. It freezes play, shows the
    /// disconnect message and calls Disconect on the StaticScript attached to maincam.
    /// </summary>
    void CheckDisconect()
    {
        CancelInvoking();
        objTxtDisconect.SetActive(true);
        maincam.GetComponent<StaticScript>().Disconect();
    }
}
