/*
 * Turns the object about Z every frame by currentSpeed degrees a second, adding to its own angle
 * field rather than reading the transform back. Speed and direction changes either set
 * currentSpeed at once or ease it toward the new target through one coroutine. Each start stops
 * the coroutine already running, so an eased change begins from whatever speed the previous one
 * had reached.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Spins its ring about Z: direction 0 turns one way and 1 the other, and speed steps 0 to 7 turn
/// it from degreesPerSpeedStep up to eight times that many degrees a second.
/// </summary>
public class RotateObject : MonoBehaviour
{
    public float degreesPerSpeedStep = 10f;
    public float changeDuration = 1f;
    public bool shouldChangeDirOnHit;

    public int direction;
    public int speedStep;
    public float currentSpeed;
    private float angle;

    public void SetupAndStartRing(int dir, int speed, bool changeDirOnHit)
    {
        direction = dir;
        speedStep = speed;
        shouldChangeDirOnHit = changeDirOnHit;
        currentSpeed = TargetSpeed();
    }

    float TargetSpeed()
    {
        // Step 3 at 10 degrees per step gives 40 degrees a second, which is negated when direction
        // is 1.
        float speed = (speedStep + 1) * degreesPerSpeedStep;
        return direction == 0 ? speed : -speed;
    }

    public void ImmediatleyChangeDirection()
    {
        StopAllCoroutines();
        direction = 1 - direction;
        currentSpeed = TargetSpeed();
    }

    public void GraduallyChangeDir()
    {
        direction = 1 - direction;
        StartGradualChange();
    }

    public void GraduallyDecreaseSpeed()
    {
        speedStep = Mathf.Max(speedStep - 1, 0);
        StartGradualChange();
    }

    public void GraduallyIncreaseSpeed()
    {
        speedStep = Mathf.Min(speedStep + 1, 7);
        StartGradualChange();
    }

    void StartGradualChange()
    {
        StopAllCoroutines();
        StartCoroutine(ChangeSpeedOverTime(TargetSpeed()));
    }

    IEnumerator ChangeSpeedOverTime(float targetSpeed)
    {
        float startSpeed = currentSpeed;
        // A changeDuration of zero or less skips the loop, and the speed jumps to the target at
        // once.
        for (float t = 0f; t < changeDuration; t += Time.deltaTime)
        {
            currentSpeed = Mathf.Lerp(startSpeed, targetSpeed, t / changeDuration);
            yield return null;
        }
        currentSpeed = targetSpeed;
    }

    void Update()
    {
        angle += currentSpeed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
