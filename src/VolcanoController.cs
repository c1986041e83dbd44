/*
 * Runs a repeating volcano eruption cycle on a CountDown timer. The first wave start begins a
 * countdown after a delay, timer checkpoints trigger the smoke and shake animations, and time-out
 * plays the eruption. The eruption animation's spawn event then launches one molten rock toward
 * each scorched earth position. When the eruption completes, the countdown restarts with the full
 * interval; with eruptionOnRemote set, the timer is put back into remote mode instead. Every timer
 * tick is passed on through OnVolcanoTimerSync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VolcanoController : MonoBehaviour
{
    [Header("Configurations")]
    public float eruptionInterval = 15f;
    /// <summary>
    /// Remaining time at which smoke starts. It is also the length of the very first countdown.
    /// </summary>
    public float smokeScheduleBeforeExplosion = 10f;
    public float shakeScheduleBeforeExplosion = 1f;

    public VolcanoAnimationController volcanoAnimationController;
    public CountDown timer;
    public ProjectileLauncher projectileLauncher;

    public float projectileHeight = 8f;
    public float projectileSpeed = 10f;
    public float projectileResolution = 0.02f;
    public float volcanoStartDelay = 2f;

    public Transform moltenRockSpawnPoint;

    public float damage;

    public List<Vector2> scorchedEarthPositions;

    public bool eruptionOnRemote;
    /// <summary>
    /// Remaining times handed to the timer as checkpoints. They are built in Start from the smoke
    /// and shake schedules, so Start must run before any countdown begins.
    /// </summary>
    List<float> timerCheckPoints;

    public Action<float> OnVolcanoTimerSync;

    /// <summary>
    /// Makes sure only the first EventWaveStarted begins the cycle; later waves are ignored.
    /// </summary>
    bool waveStarted;

    void OnEnable ()
    {
        volcanoAnimationController.OnEruptionSpawn     += OnEruptionSpawn;
        volcanoAnimationController.OnEruptionComplete  += OnEruptionComplete;
        volcanoAnimationController.OnShakeComplete     += OnShakeComplete;

        timer.OnCheckPoint           += OnCheckPoint;
        timer.OnTimerUpdated         += OnTimerUpdated;
        timer.OnDone                 += OnTimesUp;

        gameObject.AddGlobalEventListener<Wave>("EventWaveStarted", OnWaveStarted);
    }

    void OnDisable ()
    {
        volcanoAnimationController.OnEruptionSpawn     -= OnEruptionSpawn;
        volcanoAnimationController.OnEruptionComplete  -= OnEruptionComplete;
        volcanoAnimationController.OnShakeComplete     -= OnShakeComplete;

        timer.OnCheckPoint           -= OnCheckPoint;
        timer.OnTimerUpdated         -= OnTimerUpdated;
        timer.OnDone                 -= OnTimesUp;

        gameObject.RemoveGlobalEventListener<Wave>("EventWaveStarted", OnWaveStarted);
    }

    void Start ()
    {
        timerCheckPoints = new List<float>();
        timerCheckPoints.Add(smokeScheduleBeforeExplosion);
        timerCheckPoints.Add(shakeScheduleBeforeExplosion);

        if (eruptionOnRemote)
        {
            timer.SetupRemoteTimer(timerCheckPoints);
        }
    }

    void StartEruptionCountdown ( )
    {
        timer.StartTimer(eruptionInterval, 1f, timerCheckPoints);
    }

    System.Collections.IEnumerator DelayStartEruptionCountdown (float delay)
    {
        yield return new WaitForSeconds(delay);

        // The first countdown lasts only smokeScheduleBeforeExplosion, while later ones use
        // eruptionInterval. Example with the defaults: the first eruption comes 2 + 10 = 12
        // seconds after the wave starts, and each later 15-second countdown starts when an
        // eruption animation completes.
        timer.StartTimer(smokeScheduleBeforeExplosion, 1f, timerCheckPoints);
    }

    void OnWaveStarted (Wave wave)
    {
        if (waveStarted)
        {
            return;
        }

        waveStarted = true;

        if (!eruptionOnRemote)
        {
            StartCoroutine(DelayStartEruptionCountdown(volcanoStartDelay));
        }
    }

    void OnEruptionSpawn ()
    {
        gameObject.BroadcastGlobal("EventVolcanoEruption");

        SpawnMoltenRocks();
    }

    void OnEruptionComplete ()
    {
        if (eruptionOnRemote)
        {
            timer.SetupRemoteTimer(timerCheckPoints);

            return;
        }

        StartEruptionCountdown();
    }

    void OnShakeComplete ()
    {
    }

    void OnTimesUp ()
    {
        volcanoAnimationController.PlayEruption();
    }

    void OnCheckPoint (float time)
    {
        // Checkpoints are matched by exact float equality against the configured schedules, so the
        // timer must report these values unchanged. If both schedules are equal, smoke and shake
        // both fire.
        if (time.Equals(smokeScheduleBeforeExplosion))
        {
            volcanoAnimationController.PlaySmoke(true);
        }

        if (time.Equals(shakeScheduleBeforeExplosion))
        {
            // The shake animation is given the time left until the eruption.
            volcanoAnimationController.PlayShakeAnimation(timer.RemainingTime);
        }
    }

    void OnTimerUpdated (float time)
    {
        if (OnVolcanoTimerSync != null)
        {
            OnVolcanoTimerSync(time);
        }
    }

    void SpawnMoltenRocks ()
    {
        foreach (var point in scorchedEarthPositions)
        {
            // Each rock's damage is set after launch from this controller's damage, so the
            // projectile must carry a MoltenRockController.
            Projectile projectile = projectileLauncher.LaunchProjectile(projectileSpeed, projectileHeight, moltenRockSpawnPoint.position, point, projectileResolution);

            MoltenRockController moltenRock = projectile.gameObject.GetComponent<MoltenRockController>();
            moltenRock.damage = damage;
        }
    }

}
