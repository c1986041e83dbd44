/*
 * Counts a time value down in steps and reports updates, checkpoints, pauses, stops and completion
 * through callbacks. StartTimer copies the checkpoint list and starts the PlayTimer coroutine. In
 * remote mode, SetupRemoteTimer arms the timer and RemoteTimer is fed times from elsewhere
 * instead. checkPointsOnRemote decides which of the two paths fires checkpoints and OnDone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CountDown : MonoBehaviour {

    public System.Action OnStarted;
    public System.Action<float> OnTimerUpdated;
    public System.Action<float> OnPaused;
    public System.Action<float> OnStopped;
    public System.Action OnDone;
    public System.Action<float> OnCheckPoint;
    public bool checkPointsOnRemote;

    private bool isRunning = false;
    private bool isPause = false;
    private float remainingTime = 0.0f;
    private List<float> checkPoints;
    private Coroutine timerRoutine;
    public float RemainingTime {
        get { return remainingTime; }
    }

    public void StartTimer(float time, float countSpeed, List<float> checkPoints) {
        if (isRunning == true) {
            // Starting a paused timer carries on the countdown from where it was paused.
            isPause = false;
            return;
        }
        isRunning = true;
        // Copying the list means removing fired checkpoints leaves the caller's list intact; a
        // null list throws here.
        this.checkPoints = new List<float>(checkPoints);
        timerRoutine = StartCoroutine (PlayTimer(time, countSpeed));
        if (OnStarted != null) {
            OnStarted();
        }
    }

    public void PauseTimer () {
        if (isRunning == false) { return; }
        // This only sets a flag; the coroutine holds on its next loop check until StartTimer is
        // called again.
        isPause = true;
        if (OnPaused != null) {
            OnPaused(remainingTime);
        }
    }

    public void StopTimer () {
        if (isRunning == false) { return; }
        isPause = false;
        isRunning = false;
        // Stopping leaves remainingTime at its last value, which OnStopped receives.
        if (timerRoutine != null) { StopCoroutine(timerRoutine); }
        if (OnStopped != null) {
            OnStopped(remainingTime);
        }
    }

    public void SetupRemoteTimer(List<float> checkPoints) {
        if (isRunning == true) { return; }
        isRunning = true;
        this.checkPoints = new List<float>(checkPoints);
        if (OnStarted != null) {
            OnStarted();
        }
    }

    public void RemoteTimer(float time) {
        // Fires, once each, every checkpoint at or above time minus one, walking backwards so that
        // RemoveAt does not skip entries. Example: time 4 fires checkpoints 3 and 5 but not 2.
        if (this.checkPoints != null && checkPoints.Count > 0 && this.checkPointsOnRemote == true) {
            for (int i = checkPoints.Count - 1; i >= 0; i--) {
                float checkPoint = checkPoints [i];
                if (checkPoint >= (time - 1)) {
                    checkPoints.RemoveAt (i);
                    if (OnCheckPoint != null) {
                        OnCheckPoint (checkPoint);
                    }
                }
            }
        }

        // Reaching zero clears the running state, so the timer can be armed again.
        if (time <= 0) {
            isPause = false;
            isRunning = false;
            remainingTime = 0;
            if (OnDone != null && checkPointsOnRemote == true) {
                OnDone ();
            }
        }
    }

    private IEnumerator PlayTimer (float time, float countSpeed) {
        remainingTime = time;
        while (remainingTime > 0) {
            while (isPause == true) {
                yield return null;
            }
            // Below one second, the last wait shrinks to the fraction left. Example: time 3.5 at
            // speed 1 waits 1, 1, 1 and then 0.5, reporting 3.5, 2.5, 1.5 and 0.5 before the final
            // 0.
            if (remainingTime < 1) {
                countSpeed = remainingTime;
            }

            if (this.checkPoints != null && checkPoints.Count > 0 && this.checkPointsOnRemote == false) {
                for (int i = checkPoints.Count - 1; i >= 0; i--) {
                    float checkPoint = checkPoints [i];
                    // Checkpoints are checked before each wait. With time 3.5, checkpoint 3 fires
                    // once remainingTime reaches 2.5.
                    if (checkPoint >= remainingTime) {
                        checkPoints.RemoveAt (i);
                        if (OnCheckPoint != null) {
                            OnCheckPoint (checkPoint);
                        }
                    }
                }
            }

            yield return new WaitForSeconds (countSpeed);
            if (OnTimerUpdated != null) {
                OnTimerUpdated (remainingTime);
            }
            remainingTime -= 1;
        }
        isPause = false;
        isRunning = false;
        remainingTime = 0;
        if (OnTimerUpdated != null) {
            OnTimerUpdated (remainingTime);
        }

        if (OnDone != null && checkPointsOnRemote == false) {
            OnDone ();
        }
    }
}
