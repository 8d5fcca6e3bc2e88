/*
 * Builds a vertical stack of balls, one per entry in playerColors, tints each by the material
 * whose name matches its color, and parents them all under a newly created "BallsClip" object. The
 * color lists must be filled before DoneAddingColors triggers generation, which also hands one
 * random ball's material to rGem. Shoot launches the current ball upward. The hit handlers then
 * advance currentBallIndexer, raise the clip by one spacing and grow the next ball to
 * activeBallScale. Once the index runs past the list, ballsAllGone is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SegmentDestroyer : MonoBehaviour
{
    public GameObject ballPrefab;
    public List<GameObject> balls;
    public List<string> playerColors = new List<string>();

    public GameObject currentBall;
    private GameObject currentReShootBall;
    private int currentBallIndexer;
    public float shootForce;
    private Vector3 ballStartPos = new Vector3();
    private float distanceBetweenBalls;
    public float spawnHeightDifference;
    private float startY;
    public Vector3 activeBallScale = new Vector3();
    public Material[] materialList;
    public bool canShoot;
    public bool ballsAllGone;
    public RoundGem rGem;
    private GameObject globalClipGOVar;

    public static SegmentDestroyer Instance = null;
    /// <summary>
    /// Keeps one static Instance; a second copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        // Spawning starts at this object's height and steps downward. With startY 5 and
        // spawnHeightDifference 1.5, balls land at y = 5, 3.5, 2 and so on, with x and z at 0.
        startY = transform.position.y;
        ballStartPos.y = startY;
        distanceBetweenBalls = startY;
    }

    void Start()
    {

    }

    public void AddColorsToList(string color)
    {
        playerColors.Add(color);
    }

    /// <summary>
    /// Flattens the nested lists row by row, so playerColors keeps the outer-then-inner order.
    /// </summary>
    public void AddColorsToList(List<List<String>> fullList)
    {
        for (int i = 0; i < fullList.Count; i++)
        {
            for (int j = 0; j < fullList[i].Count; j++)
            {
                playerColors.Add(fullList[i][j]);
            }
        }


    }

    public void ReCaptureCurrentBall()
    {
        if (currentBall != null)
        {
            // Only a ball that has drifted beyond ±1000 on y is sent back to the clip.
            if (currentBall.transform.position.y < -1000 || currentBall.transform.position.y > 1000)
            {
                // The ball's clip is reactivated before the return call, presumably because
                // returning depends on that clip being active.
                currentBall.GetComponent<BallCollision>().ballClipParentObject.gameObject.SetActive(true);
                currentBall.GetComponent<BallCollision>().ReturnBallToBallsClip();
            }
        }
    }

    /// <summary>
    /// Checks the names of the first eight materials in order and returns the first match. An
    /// unmatched string falls back to materialList[0]; for example "X" yields element 0.
    /// </summary>
    public Material GetArrayMaterial(string colorString)
    {
        if (colorString == materialList[0].name)
        {
            return materialList[0];
        }
        else if (colorString == materialList[1].name)
        {
            return materialList[1];
        }
        else if (colorString == materialList[2].name)
        {
            return materialList[2];
        }
        else if (colorString == materialList[3].name)
        {
            return materialList[3];
        }
        else if (colorString == materialList[4].name)
        {
            return materialList[4];
        }
        else if (colorString == materialList[5].name)
        {
            return materialList[5];
        }
        else if (colorString == materialList[6].name)
        {
            return materialList[6];
        }
        else if (colorString == materialList[7].name)
        {
            return materialList[7];
        }
        else
            return materialList[0];
    }

    public void Shoot()
    {
        // The timer is reset on every call, even when shooting is blocked.
        XGameController.Instance.ResetRingChangeTimer();

        if (canShoot == true)
        {
            XUIManager.Instance.PlayShootSound();

            // Blocks further shots until one of the hit handlers sets canShoot again.
            canShoot = false;
            Rigidbody rigidBallBody = currentBall.GetComponent<Rigidbody>();
            currentBall.GetComponent<BallCollision>().ballAutoCleanUpStarted = true;

            // Unparenting keeps later clip movement from dragging the flying ball along.
            currentBall.transform.SetParent(null);

            rigidBallBody.isKinematic = false;
            rigidBallBody.useGravity = true;
            rigidBallBody.interpolation = RigidbodyInterpolation.Interpolate;

            Vector3 shootDirection = Vector3.up;
            rigidBallBody.AddForce(shootDirection * shootForce, ForceMode.Impulse);
        }

    }

    /// <summary>
    /// The index must advance before UpdateCurrentBall, because that method reads it to choose the
    /// next ball.
    /// </summary>
    public void HandleBallHitCorrectTarget()
    {
        IncrementCurrentBall();
        UpdateCurrentBall();
        canShoot = true;

    }

    /// <summary>
    /// The same ball stays current, so only shooting is re-enabled.
    /// </summary>
    public void HandleBallHitWrongTarget()
    {
        canShoot = true;
    }

    public void StartShootProcess()
    {
        // Shooting is allowed only while the game runs and the one-more-chance panel is not
        // opaque.
        if (XGameController.Instance != null && XGameController.Instance.gameIsRunning == true)
        {
            if (XUIManager.Instance != null && XUIManager.Instance.oneMoreChancePanelIsOpaque == false)
            {
                Shoot();
            }

        }
    }

    public void GetColorCountAndGenerateBalls()
    {
        // Random.Range with ints excludes the upper bound, so the gem's ball index lies between 0
        // and Count - 1.
        int gemBallIndex = UnityEngine.Random.Range(0, playerColors.Count);
        for (int a = 0; a < playerColors.Count; a++)
        {
            GameObject thisBall = Instantiate(ballPrefab, ballStartPos, Quaternion.identity);
            SpriteRenderer thisSpriteRenderer = thisBall.GetComponentInChildren<SpriteRenderer>();

            Material myMat = GetArrayMaterial(playerColors[a]);

            BallCollision thisBallCollision = thisBall.GetComponent<BallCollision>();
            thisBallCollision.thisMatColorTag = myMat.name;

            if (a == gemBallIndex)
            {
                rGem.materialForColor = myMat;
                rGem.colliderTag = myMat.name;
                rGem.SetupGem();
            }

            thisSpriteRenderer.material.color = myMat.color;

            //Billboard Camera
            thisBall.AddComponent<Billboard>();

            thisBall.tag = thisBallCollision.thisMatColorTag;
            // The ball has no parent yet, so its local y still equals its world spawn height.
            thisBallCollision.thisBallsLocalYInClip = thisBall.transform.localPosition.y;
            balls.Add(thisBall);
            // Moves the spawn point down one spacing for the next ball.
            distanceBetweenBalls -= spawnHeightDifference;
            ballStartPos = new Vector3(0, distanceBetweenBalls, 0);
        }

        // Parenting sets each ball's ballClipParentObject before the first ball is made current.
        AddBallsToClip();
        InitBallClip();
    }

    public void AddBallsToClip()
    {
        // A new parent is created on every call; globalClipGOVar keeps the latest one for
        // MoveClipUp.
        GameObject ballsParent = new GameObject();
        ballsParent.name = "BallsClip";

        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].transform.SetParent(ballsParent.transform);
            balls[i].GetComponent<BallCollision>().ballClipParentObject = ballsParent.transform;
        }
        globalClipGOVar = ballsParent;
    }

    public void InitBallClip()
    {
        // Acts only at the start, with index 0, making the first ball current at full size.
        if (currentBallIndexer == 0)
        {
            currentBall = balls[currentBallIndexer];
            currentBall.transform.localScale = activeBallScale;
            canShoot = true;
        }
    }

    public void UpdateCurrentBall()
    {
        // An index past the end means no balls are left to shoot.
        if (currentBallIndexer >= balls.Count)
        {
            canShoot = false;
            ballsAllGone = true;
        }
        else
        {
            currentBall = balls[currentBallIndexer];
            // Raising the clip by exactly one spacing puts the new current ball where the previous
            // one sat. With the clip at 0 and balls at 5 and 3.5, the clip moves to 1.5, so the
            // second ball reaches 5. The scale coroutine runs alongside it.
            StartCoroutine(MoveClipUp());
            StartCoroutine(IncreaseBallScale());
        }
    }

    public void IncrementCurrentBall()
    {
        currentBallIndexer++;
    }

    public void DecrementCurrentBall()
    {
        // Steps back one ball and makes it current again.
        currentBallIndexer--;
        currentBall = balls[currentBallIndexer];
    }

    public void RemoveBallFromList(GameObject ball)
    {
        balls.Remove(ball);
    }

    public void DoneAddingColors()
    {
        GetColorCountAndGenerateBalls();
    }

    public IEnumerator MoveClipUp()
    {
        Vector3 currentPos = globalClipGOVar.transform.position;
        // The target keeps x and z at 0 and lifts y by one spacing.
        Vector3 newPos = new Vector3(0, globalClipGOVar.transform.position.y + spawnHeightDifference, 0);
        float duration = .2f;

        if (globalClipGOVar != null)
        {
            // Uses scaled Time.deltaTime, so the 0.2 s move stalls while timeScale is 0. The loop
            // ends before t reaches duration, so the final assignment snaps the clip exactly to
            // its target.
            for (float t = 0.0f; t < duration; t += Time.deltaTime)
            {
                globalClipGOVar.transform.position = Vector3.Lerp(currentPos, newPos, t / duration);
                yield return null;
            }
            globalClipGOVar.transform.position = newPos;
        }
    }

    public IEnumerator IncreaseBallScale()
    {
        // Grows from the ball's present scale to activeBallScale over 0.2 s. The last assignment
        // sets the exact final scale.
        Vector3 currentScale = currentBall.transform.localScale;
        Vector3 newScale = activeBallScale;
        float duration = .2f;

        if (currentBall != null)
        {
            for (float t = 0.0f; t < duration; t += Time.deltaTime)
            {
                currentBall.transform.localScale = Vector3.Lerp(currentScale, newScale, t / duration);
                yield return null;
            }
            currentBall.transform.localScale = newScale;
        }
    }

    public IEnumerator DecreaseBallScale()
    {
        // Shrinks the current ball back to unit scale over a slower 0.75 s, again ending with an
        // exact assignment.
        Vector3 currentScale = currentBall.transform.localScale;
        Vector3 newScale = Vector3.one;
        float duration = .75f;

        if (currentBall != null)
        {
            for (float t = 0.0f; t < duration; t += Time.deltaTime)
            {
                currentBall.transform.localScale = Vector3.Lerp(currentScale, newScale, t / duration);

                yield return null;
            }
            currentBall.transform.localScale = newScale;
        }

    }


}
