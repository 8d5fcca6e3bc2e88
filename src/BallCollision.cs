/*
 * Handles a fired ball's first collision. A hit on a ring segment carrying this ball's color tag
 * destroys that segment, tosses the ball away with a random impulse and deactivates it later. A
 * wrong-colored segment or the center collider either costs a life or ends the game. When a life
 * is spent, the ball's collider is disabled, its rigidbody made kinematic, and MoveBallBack slides
 * it back under the clip parent and re-arms collisions. Game over stops ring rotation, destroys
 * the remaining segment groups one by one and reports the loss to the game controller. Update runs
 * an optional countdown that recycles a stray ball to the end of SegmentDestroyer's shared balls
 * list.
 */
using System.Collections;
using UnityEngine;

public class BallCollision : MonoBehaviour
{
    /// <summary>
    /// Tag a segment collider must carry for a hit to count as correct.
    /// </summary>
    public string thisMatColorTag;
    public Rigidbody thisRB;
    public Collider thisCol;

    public float minTossX;
    public float maxTossX;
    public float tossForceMultiplier;
    public float minTossY;
    public float maxTossY;
    /// <summary>
    /// Seconds waited between destroying each segment group during the game-over teardown.
    /// </summary>
    public float segmentDestroyDelay;
    /// <summary>
    /// Seconds after a correct hit before the ball is deactivated.
    /// </summary>
    public float timeTillDestroyAfterHit;

    //the balls Y value that will be set when it is loaded back into the balls clip object
    public float thisBallsLocalYInClip;
    /// <summary>
    /// Reused by every BounceOff call: y gets the random toss height and x the signed side force,
    /// while z keeps its value.
    /// </summary>
    public Vector3 fallSide = new Vector3();

    public Transform ballClipParentObject;

    /// <summary>
    /// Within this class it is cleared only at the end of MoveBallBack and DestroyAllSegmentPieces.
    /// </summary>
    public bool alreadyColliding;
    public bool ballAutoCleanUpStarted;
    public bool stopBallAutoCleanUp = false;

    /// <summary>
    /// Counts down in Update. Start copies the inspector value into resetTime so
    /// ResetCountdownTimerAndCleanUpBooleans can restore it.
    /// </summary>
    public float autoCleanUpCountdownTime;
    private float resetTime;
    public float yPosForCleanUpBalls;

    void OnCollisionEnter(Collision collision)
    {
        // The flag is set before each handler runs, so later contacts during a bounce or return
        // are ignored.
        if (alreadyColliding == false)
        {
            Collider col = collision.collider;
            // Segments are matched by exact object name. Any other collider needs the center tag;
            // everything else is ignored and leaves the flag false.
            switch(col.name)
            {
                case "NewGroupedSegment_":
                    alreadyColliding = true;
                    BallCollidedWithSegmentPiece(col);
                    break;

                default:

                     if (col.CompareTag("LevelCenterCollider"))
                    {
                        alreadyColliding = true;
                        BallCollidedWithCenterPiece(col);
                    }
                    break;
            }
        }
    }
    //Used to make sure the only ball that remains is the one that is supposed to be the active "clipped in" ball. This makes sure that all balls that got knocked off of the clip, but not below a certain Y Position are destroyed. 
    public void CheckIfBallIsStillAlive()
    {
        GameObject currentBall = this.gameObject;

        if (this.gameObject.activeInHierarchy == true)
        {
            // The ball stays inactive while it is reparented and repositioned, and is switched
            // back on at the end.
            currentBall.SetActive(false);
            ResetCountdownTimerAndCleanUpBooleans();
            currentBall.transform.SetParent(ballClipParentObject);
            // Read before the list is reordered. The ball is placed spawnHeightDifference below
            // the current last ball, for example -2 and 0.5 give -2.5. If this ball is already
            // last, it uses its own y.
            float localYOfLastBallInList = SegmentDestroyer.Instance.balls[SegmentDestroyer.Instance.balls.Count - 1].transform.localPosition.y;
            
                //can't move through list or foreach with position removals, so have to use for loop:
                for (int i = 0; i < SegmentDestroyer.Instance.balls.Count; i++)
                {
                    if(currentBall == SegmentDestroyer.Instance.balls[i])
                    {
                        // Moves the ball to the end of the list. Without the break, the loop would
                        // reach it again at the final index and keep moving it.
                        SegmentDestroyer.Instance.balls.RemoveAt(i);
                        SegmentDestroyer.Instance.balls.Add(currentBall);
                        break;
                    }
                }
           

            SetBallRigidbodyToClippedAndLoadedSettings();
            currentBall.transform.localPosition = new Vector3(0, localYOfLastBallInList - SegmentDestroyer.Instance.spawnHeightDifference, 0);
            // Keeps the x rotation and zeroes y and z.
            currentBall.transform.rotation = Quaternion.Euler(currentBall.transform.rotation.eulerAngles.x, 0f, 0f);
            currentBall.transform.localScale = Vector3.one;
            currentBall.SetActive(true);
            SegmentDestroyer.Instance.UpdateCurrentBall();
            // Firing is allowed again once the recycled ball is in place.
            SegmentDestroyer.Instance.canShoot = true;
        }
    }
    public void BallCollidedWithSegmentPiece(Collider col)
    {
        if (col.gameObject.CompareTag(thisMatColorTag))
        {          
            // With its collider gone, the tossed ball can no longer hit anything.
            Destroy(thisCol);
            
            Destroy(col.gameObject);
            BounceOff();

            // Invoke finds the method by name, so the string must match DeactiveThisBall exactly.
            Invoke("DeactiveThisBall", timeTillDestroyAfterHit);

            XGameController.Instance.IncreasePlayerHitCount();

            SegmentDestroyer.Instance.HandleBallHitCorrectTarget();
            XGameController.Instance.CheckIfRingShouldChangeDir(col);
        }
        else
        {
            //hit boss ball color target
            //is the gameMode Endless, if not it actually ends the game completely
            if (XGameController.Instance.isEndlessMode == true)
            {
                // The collider is disabled rather than destroyed so MoveBallBack can turn it back
                // on.
                thisCol.enabled = false;
                if (GameVariables.playerLives > 0)
                {
                    //player has a life still
                    GameVariables.playerLives -= 1;

                    if (XUIManager.Instance != null)
                        XUIManager.Instance.GetComponentInChildren<LivesIcons>().UpdateLivesIcons();
                }
                else
                {
                    // With no lives left: if the extra chance was already used, the game ends;
                    // otherwise the player is prompted and the method returns early, leaving
                    // alreadyColliding true.
                    if(GameVariables.usedOneMoreChance == true)
                    {
                        // -1 marks the player as out of lives.
                        GameVariables.playerLives = -1;

                        XGameController.Instance.gameIsRunning = false;
                        // The hit segment's group is removed from the list, so
                        // DestroyAllSegmentPieces will not destroy it.
                        RingAwarenessController.Instance.allSegmentGroupPieces.Remove(col.transform.parent.gameObject);
                        ResetCountdownTimerAndCleanUpBooleans();
                        StartGameOverSequence();
                    }
                    else
                    {
                        SetBallRigidbodyToClippedAndLoadedSettings();
                        ResetCountdownTimerAndCleanUpBooleans();
                        PromptForOneMoreChance();
                        //When player chooses one more chance, retry button on their UI window will handle moving this ball along with updating UI and re-enabling game functionality.
                        return;
                    }
                }
                
                // Reached by both the life-spent path and the game-over path; only the prompt
                // branch skips it.
                ResetCountdownTimerAndCleanUpBooleans();
                ReturnBallToBallsClip();
            }
            else
            {
                // Outside endless mode, any wrong color ends the game at once.
                RingAwarenessController.Instance.allSegmentGroupPieces.Remove(col.transform.parent.gameObject);
                StartGameOverSequence();
            }
        }
    }
    public void ResetCountdownTimerAndCleanUpBooleans()
    {
        ballAutoCleanUpStarted = false;
        stopBallAutoCleanUp = false;
        autoCleanUpCountdownTime = resetTime;
    }
    public void DeactiveThisBall()
    {
        this.gameObject.SetActive(false);
    }
    public void PromptForOneMoreChance()
    {
        XGameController.Instance.ballColRefForGameOverBall = this;
        XUIManager.Instance.OpenOneMoreChanceWindow();
    }
    public void ContinueAfterOneMoreChance()
    {
        // Both flags are required. Approval is consumed here, and with lives at 0 the next miss
        // finds usedOneMoreChance true and ends the game.
        if (GameVariables.usedOneMoreChance == true && GameVariables.chanceApproved == true)
        {
            GameVariables.chanceApproved = false;
            GameVariables.playerLives = 0;
            ReturnBallToBallsClip();

            XGameController.Instance.ballColRefForGameOverBall = null;
        }
        else
        {
            GameVariables.playerLives = -1;
            StartGameOverSequence();
        }
    }
    public void SetBallRigidbodyToClippedAndLoadedSettings()
    {
        // StartGameOverSequence destroys the rigidbody, so later calls may find it null.
        if (thisRB != null)
        {
            thisRB.isKinematic = true;
            thisRB.useGravity = false;
            thisRB.interpolation = RigidbodyInterpolation.None;
        }
    }
    public void ReturnBallToBallsClip()
    {
        SetBallRigidbodyToClippedAndLoadedSettings();
        thisRB.transform.SetParent(ballClipParentObject);
        StartCoroutine(MoveBallBack());
    }
    void StartGameOverSequence()
    {
        XGameController.Instance.gameIsRunning = false;
        XGameController.Instance.gameStatusReported = true;
        // The auto clean-up would deactivate the ball and stop the teardown below.
        stopBallAutoCleanUp = true;

        // Uses Unity's overloaded null check for a destroyed component.
        if (this != null)
        {
        
            // Removing the rigidbody leaves physics no hold on the ball.
            if (this.gameObject.activeInHierarchy == true)
                Destroy(thisRB);

            if (RingAwarenessController.Instance != null)
            {
                RingAwarenessController.Instance.KillAllRotations();
                StartCoroutine(DestroyAllSegmentPieces());
            }
        }
    }
    public void BallCollidedWithCenterPiece(Collider col)
    {
        //is the gameMode Endless, if not it actually ends the game completely 
        if (XGameController.Instance.isEndlessMode == true)
        {
            thisCol.enabled = false;
            // A center hit with lives left returns the ball directly. Out of lives, the game ends
            // with no one-more-chance prompt.
            if (GameVariables.playerLives > 0)
            {
                //player has a life still
                GameVariables.playerLives -= 1;

                if (XUIManager.Instance != null)
                    XUIManager.Instance.GetComponentInChildren<LivesIcons>().UpdateLivesIcons();

                ReturnBallToBallsClip();
            }
            else
            {
                GameVariables.playerLives = -1;
                XGameController.Instance.gameIsRunning = false;
                StartGameOverSequence();
            }
        }
        else
        {
            StartGameOverSequence();
        }
    }
    /// <summary>
    /// Lerps from the current local position to (0, thisBallsLocalYInClip, 0) over 0.75 s; at 0.375
    /// s the ball is halfway. The loop stops just short of t = 1, so the final position is set
    /// explicitly afterwards.
    /// </summary>
    public IEnumerator MoveBallBack()
    {
        Vector3 currentPos = thisRB.transform.localPosition;
        var newPos = new Vector3(0, thisBallsLocalYInClip, 0);
        float duration = .75f;
        
        for( float i = 0; i < duration; i+= Time.deltaTime)
        {
            if(thisRB != null)
            thisRB.transform.localPosition = Vector3.Lerp(currentPos, newPos, i / duration);
            yield return null;
        }
        //reached destination before coroutine completes:
        if (thisRB != null)
            thisRB.transform.localPosition = newPos;

        if (thisCol != null)
            thisCol.enabled = true;
        alreadyColliding = false;
        // Runs only after the collider is re-enabled and the flag cleared.
        SegmentDestroyer.Instance.HandleBallHitWrongTarget();
    }

    void CallGCLevelSuccess()
    {
        XGameController.Instance.WonLevel();
    }
    void CallGCLevelFailure()
    {
        XGameController.Instance.LostLevel();
    }
    void CallGCEndlessLevelFailure()
    {
        XGameController.Instance.LostEndlessStage();
    }
    public IEnumerator DestroyAllSegmentPieces()
    {
        yield return new WaitForSeconds(.25f);

        // Walks from the last index down to 0. Destroy does not shrink the list. For example, 4
        // groups with a 0.1 s delay report failure after 0.25 + 0.4 + 0.5 = 1.15 s.
        for (int i = RingAwarenessController.Instance.allSegmentGroupPieces.Count - 1; i > -1; i--)
        {
            Destroy(RingAwarenessController.Instance.allSegmentGroupPieces[i]);
            yield return new WaitForSeconds(segmentDestroyDelay);
        }

        yield return new WaitForSeconds(.5f);
        if (XGameController.Instance.isEndlessMode)
            CallGCEndlessLevelFailure();
        else
            CallGCLevelFailure();

        alreadyColliding = false;
    }
    public void BounceOff()
    {
        float sideForce = -Random.Range(minTossX, maxTossX);

        // The integer Random.Range excludes its maximum, so this is 0 or 1 and picks left or
        // right. With min 2 and max 4, branch 0 gives x in [-4, -2].
        int randSideForce = Random.Range(0, 2);

        fallSide.y = Random.Range(minTossY, maxTossY);

        if (randSideForce == 0)
        {
            sideForce = -Random.Range(minTossX, maxTossX);
        }
        else
        {
            sideForce = Random.Range(minTossX, maxTossX);
        }

        // Velocity is cleared so the impulse alone decides the toss.
        thisRB.velocity = Vector3.zero;

        fallSide.x = sideForce;

        thisRB.AddForce(fallSide * tossForceMultiplier, ForceMode.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        // When the countdown reaches zero, CheckIfBallIsStillAlive resets it through
        // ResetCountdownTimerAndCleanUpBooleans.
        if (ballAutoCleanUpStarted == true && stopBallAutoCleanUp == false)
        {
            autoCleanUpCountdownTime -= Time.deltaTime;

            if (autoCleanUpCountdownTime <= 0)
            {
                CheckIfBallIsStillAlive();
            }
        }
    }
    void Start()
    {
        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();

        // Requires a child SpriteRenderer and a PlayerSelector instance.
        sprite.sprite = PlayerSelector.Instance.playerSprite;
        resetTime = autoCleanUpCountdownTime;
    }
}
