/*
 * Runs one boss fight from start to finish. StartBattle spawns the boss and waits until the alert
 * effect sets IsBattleStarted. Update then counts the timer down and ends the fight as a victory
 * once the boss's health reaches zero, or as a defeat once time runs out. Damage comes through
 * TakeDamage, which fires a laser effect and applies damage only when the laser lands, and can
 * make the boss teleport around the planet. Both endings block input and wait for
 * BossFightEffectController's IsExplosionEnded. They then show a result object until it closes,
 * restore music and clear the boss in EndBattle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PGMusic;
using CalviNor;
using CalviNor.EasyTouch;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Boss Stage: 1
/// ufo_arrive -> ufo_idle -> [ ufo_hurt ] -> ufo_die 
///                        -> [ ufo_escape ] ( ufo_arrive -> ufo_idle ) repeat-[ ufo_hurt ] 
/// </summary>
public class BossFightController : SceneInstance<BossFightController>
{
    /// <summary>
    /// Each name doubles as an Animator state name passed to CrossFade through ToString, so
    /// renaming a member breaks the matching animation.
    /// </summary>
    private enum BossState
    {
        ufo_arrive,
        ufo_idle,
        ufo_hurt,
        ufo_die,
        ufo_escape,
    }

    [SerializeField]
    private Transform planetCenter;

    [SerializeField]
    private GameObject VictoryObject;
    [SerializeField]
    private GameObject DefeatObject;

    // Cache
    SpriteRenderer bossSpriteRender;

    SpriteButton bossDetector;

    public bool bossFightIsReady;

    bool isPaused;

    GameObject bossGameObject;
    Transform bossBody;
    /// <summary>
    /// World position the boss body is moved to each time BossAppear spawns it.
    /// </summary>
    Vector3 startPoint = new Vector3(0, 4.62f, 0);

    Animator bossAnimator;
    
    /// <summary>
    /// Seconds left in the fight; set from GameSetting.BossFightTime at start and reduced only
    /// while the battle runs unpaused.
    /// </summary>
    float timer;

    public bool IsPaused
    {
        get
        {
            return isPaused;
        }
        // Pausing only stores the flag; unpausing removes the old back-button registration and
        // adds a fresh one, keeping BackHashInt pointing at the live handler.
        set
        {
            isPaused = value;
            if (!value)
            {
                BackController.Remove(BackHashInt);
                BackHashInt = BackController.AddWithHash(OnPauseButtonPressed);
            }
        }
    }

    public bool IsBossFightUnlocked
    {
        get
        {
            return GameSave.IsBossFightUnlocked;
        }
    }

    public Transform BossTransform
    {
        get
        {
            return bossBody;
        }
    }
    /// <summary>
    /// The combo needed grows by 5 per stage from 10 and is capped at 100: stage 1 gives 10, stage
    /// 5 gives 30, stage 19 and later give 100.
    /// </summary>
    public int ComboUnlockBossFight
    {
        get
        {
            return Mathf.Min(10 + (Stage-1)*5,100);
        }
    }
    public float Timer
    {
        get
        {
            return timer;
        }
        set
        {
            timer = value;
        }
    }
    /// <summary>
    /// Handle of the back-button registration that opens the pause popup; -1 means none is
    /// registered, which both endings restore after removing it.
    /// </summary>
    public int BackHashInt = -1;

    public Dictionary<string, int> songsCooldown = new Dictionary<string, int>();
    
    private int totalForce;

    public int TotalMissBeat;

    /// <summary>
    /// Filled on the first read of Boss and reset to null by EndBattle, so the next fight builds
    /// fresh boss data for the current stage.
    /// </summary>
    Boss boss;
    public Boss Boss
    {
        get
        {
            if(boss == null)
            {
                boss = CreateBoss(Stage);
            }
            return boss;
        }
    }
    /// <summary>
    /// One past the number of bosses beaten in the save, so the stage advances only once a victory
    /// has been saved.
    /// </summary>
    public static int Stage
    {
        get
        {
           return GameSave.BossDefeated + 1;
        }
    }
    /// <summary>
    /// Follows the visibility events from the boss's VisibleDetector, updated in OnBossVisble.
    /// </summary>
    bool isTargetable;
    public bool IsTargetable
    {
        get
        {
            return isTargetable;
        }
    }
    bool isShownWarning;
    /// <summary>
    /// True for the 1.5 seconds a teleport takes; damage callbacks landing during that window are
    /// ignored.
    /// </summary>
    bool isTeleport;

    public bool IsBattleStarted;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // Reads the field boss directly, which BossAppear filled through the Boss property before
        // the alert effect could set IsBattleStarted.
        if (IsBattleStarted)
        {
            if (!isPaused)
            {
                timer -= Time.deltaTime;
                // The no-text warning is shown once when 15 seconds remain; isShownWarning is
                // cleared again in EndBattle.
                if (timer <= 15 && !isShownWarning)
                {
                    BossFightEffectController.Instance.Warning(false);
                    isShownWarning = true;
                }
            }

            // Health and timeout are checked even while paused, and health wins if both hold in
            // the same frame; each ending clears IsBattleStarted, so this runs only once.
            if (boss.Health <= 0)
            {
                BossDefeated();
            }
            else if (timer <= 0)
            {
                BossSurvived();
            }
        }
    }

    public void StartBattle(int totalForce, bool enableRecording, int songIndex)
    {
        BackHashInt = BackController.AddWithHash(OnPauseButtonPressed);

        StartCoroutine(StartBattleIEnumerator(totalForce, enableRecording,songIndex));
    }

    public IEnumerator StartBattleIEnumerator(int totalForce, bool enableRecording, int songIndex)
    {
        bossFightIsReady = false;
        UFO.Instance.EndUFO();

        TotalMissBeat = 0;

        TapWithBeat.instance.CalibrationMode = true;
        // music steps up
        MusicPlayerNew.Instance.Stop();
        MusicPlayerNew.Instance.SongsCoolDown.Add(MusicPlayerNew.Instance.Songs[songIndex].name, GameSetting.BossFightSongCooldown);

        // Cleared here so the ending coroutines wait for an explosion from this fight rather than
        // one from an earlier fight.
        BossFightEffectController.Instance.IsExplosionEnded = false;
        BossFightEffectController.Instance.PlayAlertEffect();


        // -1 marks no unclaimed reward; BossDefeatedIEnumerator stores the real reward only on
        // victory.
        GameSave.UnclaimedBossFightReward = -1;
        timer = GameSetting.BossFightTime;
        this.totalForce = totalForce;
        BossAppear();
        BossFightUIController.Instance.InitiateNewFight(totalForce, enableRecording);
        GameStartController.Instance.HideMainUI();

        // IsBattleStarted is set by BossFightEffectController five seconds after PlayAlertEffect,
        // so the song starts only once the alert is over.
        while (!IsBattleStarted)
        {
            yield return 1;
        }

        MusicPlayerNew.Instance.Play(songIndex);
        BossFightUIController.Instance.ShowInfoBar();
        
    }

    public void BossAppear()
    {
        // Reading Boss here creates the boss data if needed, and its Id picks the prefab; the
        // first child of the spawned object serves as the body that moves, takes hits and carries
        // the detector.
        bossGameObject = ReuseableObjectManager.Instantiate("Prefab/Boss/ufo_" + Boss.Id, planetCenter);
        bossGameObject.transform.localPosition = Vector3.zero;
        bossBody = bossGameObject.transform.GetChild(0);
        bossBody.position = startPoint;

        GameObject visibleDetector = ReuseableObjectManager.Instantiate("Prefab/BossFight/VisibleDetector", bossBody);
        bossSpriteRender = visibleDetector.GetComponent<SpriteRenderer>();
        bossDetector = visibleDetector.GetComponent<SpriteButton>();
        // Visibility changes of the detector drive isTargetable; EndBattle removes this listener.
        bossDetector.OnShowInCamera.AddListener((bool isVisible) => {
            OnBossVisble(isVisible);
        });


        bossAnimator = bossGameObject.GetComponentInChildren<Animator>();

        BossFightEffectController.Instance.AddVortexTornado(bossBody);

    }
    /// <summary>
    /// Damage is worked out in the callback that runs when the laser reaches the boss, not at tap
    /// time, using the tap's screen y. A tap matching the boss's pattern weakness gets the
    /// powered-up effects and the weakness modifier.
    /// </summary>
    public void TakeDamage(double comboTapBonus, int tappedPatternID)
    {
        BossFightEffectController.Instance.Hit(Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition.ClearZ()),
            bossBody.transform.position + UnityEngine.Random.insideUnitCircle.ToVector3(),
            (int)UnityEngine.Input.mousePosition.y,
        (int posY) =>
        {
            if (boss != null && !isTeleport)
            {
                // Taps in the bottom fifth of the screen count as y 0. Example: height 1000 and
                // tap y 600 give posY 400.
                posY = (int)Mathf.Max(0, posY - Screen.height * 0.2f);

                // Force times combo bonus times the share of screen above posY, times the weakness
                // modifier on a match, rounded. Example: force 100, bonus 2, posY 400 of 1000 give
                // 200 * 0.6 = 120 without the weakness.
                int damage = (int)System.Math.Round(
                    ((totalForce * comboTapBonus) *
                    (1 - ((float)posY / Screen.height)) * (tappedPatternID == boss.PatternWeakness.Id ? GameSetting.BossFightWeaknessPatternModifier : 1))
                    , 0);

                // Clamped at zero; Update sees zero health on its next frame and starts the
                // victory sequence.
                boss.Health = Mathf.Max(0, (float)(boss.Health - damage));

                if (boss.Health > 0)
                {
                    // Beyond the required stage, a hit makes the boss teleport with
                    // GetBossTeleportChance percent odds instead of playing the hurt animation.
                    if (boss.Stage > GameSetting.BossTeleportStageRequirement && UnityEngine.Random.Range(0, 100) < GetBossTeleportChance())
                    {
                        StartCoroutine(Teleport());
                    }
                    else
                    {
                        HurtBoss();
                    }
                }

                BossFightUIController.Instance.UpdateHPBar(boss.Health);
            }
        }, tappedPatternID == boss.PatternWeakness.Id);
    }

    void HurtBoss()
    {
        if (bossAnimator != null)
        {
            bossAnimator.CrossFade(BossState.ufo_hurt.ToString(), 0);
        }
    }

    /// <summary>
    /// Percent chance grows linearly with stage up to BossMaxTeleportChance.
    /// </summary>
    float GetBossTeleportChance()
    {
        return Mathf.Min(GameSetting.BossMaxTeleportChance, boss.Stage * GameSetting.BossTeleportChanceModifier);
    }

    public void OnBossVisble(bool isVisible)
    {
        Debug.Log("<color=green>" + isVisible + "</color>");
        isTargetable = isVisible;
        if (BossFightUIController.Instance != null)
        {
            BossFightUIController.Instance.OnBossVisibilityChanged(isVisible);
        }

    }

    /// <summary>
    /// Plays the escape animation and ends the vortex, then waits 1.5 seconds with damage blocked.
    /// It then swings the whole boss object around the planet center by 30 to 270 degrees before it
    /// arrives again with a new vortex.
    /// </summary>
    IEnumerator Teleport()
    {
        SoundManager.Instance.Play("spaceship_teleport", false); // boos is teleporting warning
        // The sign depends on whether a random 0 to 9 is even, so each direction is equally
        // likely.
        float angle = UnityEngine.Random.Range(30f, 270f) * (UnityEngine.Random.Range(0, 10) % 2 == 0 ? 1 : -1);
        BossEscape();
        isTeleport = true;
        yield return new WaitForSeconds(1.5f);
        bossGameObject.transform.RotateAround(planetCenter.position, Vector3.forward, angle);
        bossAnimator.CrossFade(BossState.ufo_arrive.ToString(), 0);
        BossFightEffectController.Instance.AddVortexTornado(bossBody);
        isTeleport = false;
    }

    /// <summary>
    /// Bosses cycle through DataCenter's list by stage: with 4 bosses, stage 6 uses index 1. The
    /// chosen list entry gets its health, weaknesses, reward and stage assigned and is also stored
    /// in the boss field.
    /// </summary>
    public Boss CreateBoss(int stage)
    {
        int index = (stage - 1) % DataCenter.Instance.BossList.Count;
        boss = DataCenter.Instance.BossList[index];
        boss.Health = CalculateHP(stage);
        boss.Weakness = PickWeakness();
        boss.PatternWeakness = PickPatternWeakness();
        boss.Reward = CalculateReward(stage);
        boss.Stage = stage;

        return boss;
    }

    public double CalculateHP(int stage)
    {
        // Health scales by stage times the modifier raised to stage minus 1; stage 3 gives base *
        // 3 * modifier squared.
        return GameSetting.BossBaseHP * stage * System.Math.Pow(GameSetting.BossHPModifier, stage - 1);
    }

    public int CalculateReward(int stage)
    {
        // The base plus stage times the modifier, truncated to an integer and capped at
        // BossMaxGemReward.
        return System.Math.Min(GameSetting.BossMaxGemReward, GameSetting.BossBaseGemReward + (int)(stage * GameSetting.BossGemRewardModifier));
    }

    string PickWeakness()
    {
        // Uses the saved Stage, not a parameter. On every third stage, when the missing key list
        // has entries, the weakness is picked from it, otherwise from the full key list.
        if (Stage % 3 == 0 && MusicPlayerNew.Instance.MissingKeyList.Count > 0)
        {
            int randNum = UnityEngine.Random.Range(0, MusicPlayerNew.Instance.MissingKeyList.Count);

            return MusicPlayerNew.Instance.MissingKeyList[randNum];
        }
        else
        {
            int randNum = UnityEngine.Random.Range(0, MusicPlayerNew.Instance.KeyList.Length);

            return MusicPlayerNew.Instance.KeyList[randNum];
        }
    }

    Pattern PickPatternWeakness()
    {
        int randNum = UnityEngine.Random.Range(0, DataCenter.Instance.PatternList.Count);

        return DataCenter.Instance.PatternList[randNum];
    }

    public void BossEscape()
    {
        bossAnimator.CrossFade(BossState.ufo_escape.ToString(), 0);
        BossFightEffectController.Instance.EndVortexTornado(bossBody);
    }

    public void BossDie()
    {
        bossAnimator.CrossFade(BossState.ufo_die.ToString(), 0);
        BossFightEffectController.Instance.EndVortexTornado();
    }

    /// <summary>
    /// Called from Update. The back handler is removed and any open pause popup is closed, so back
    /// presses no longer open it. The boss is respawned if missing so the ending effects have a
    /// body to use.
    /// </summary>
    public void BossDefeated()
    {
        BackController.Remove(BackHashInt);
        BackHashInt = -1;

        if(BossFightPausePopup.Instance!=null && BossFightPausePopup.Instance.gameObject.activeSelf)
        {
            BossFightPausePopup.Instance.CloseThisPopup();
        }
        IsBattleStarted = false;

        if (bossGameObject == null)
        {
            BossAppear();
        }

        StartCoroutine(BossDefeatedIEnumerator());
    }

    IEnumerator BossDefeatedIEnumerator()
    {
        // A song index of -1 falls back to song 0, which is replayed after the result screen.
        int songIndex = MusicPlayerNew.Instance.SongIndex == -1 ? 0 : MusicPlayerNew.Instance.SongIndex;
        MusicPlayerNew.Instance.Stop();
        // The blocker stays on through the explosion and the victory screen and is switched off
        // just before EndBattle.
        BlockerController.Instance.Enable(true);
        GameSave.UnclaimedBossFightReward = boss.Reward;
        BossFightEffectController.Instance.Explode(true);

        // Waits for ExplodeIEnumerator to finish its explosion series, which sets
        // IsExplosionEnded.
        do
        {
            yield return 1;
        }
        while (!BossFightEffectController.Instance.IsExplosionEnded);
        BossDie();
        BossFightUIController.Instance.OnBossFightEnd(true, boss.Reward);

        // ShowVictory returns once VictoryObject is deactivated, so the rest waits until the
        // victory screen is closed.
        yield return StartCoroutine(ShowVictory());

        MusicPlayerNew.Instance.Play(songIndex);
        BlockerController.Instance.Enable(false);
        EndBattle();
    }

    IEnumerator ShowVictory()
    {
        SoundManager.Instance.Play("bossfight_win", false); // bossfight win sound

        VictoryObject.SetActive(true);
        // Polls each frame until the object is deactivated; this method never deactivates it
        // itself.
        while (VictoryObject.activeInHierarchy)
        {
            yield return 1;
        }
    }

    IEnumerator ShowDefeated()
    {
        SoundManager.Instance.Play("bossfight_lose", false); // bossfight lose
        DefeatObject.SetActive(true);
        while (DefeatObject.activeInHierarchy)
        {
            yield return 1;
        }
    }

    /// <summary>
    /// Same cleanup as BossDefeated, for the timeout case.
    /// </summary>
    public void BossSurvived()
    {
        BackController.Remove(BackHashInt);
        BackHashInt = -1;

        if (BossFightPausePopup.Instance != null && BossFightPausePopup.Instance.gameObject.activeSelf)
        {
            BossFightPausePopup.Instance.CloseThisPopup();
        }
        IsBattleStarted = false;

        if (bossGameObject == null)
        {
            BossAppear();
        }

        StartCoroutine(BossSurvivedIEnumerator());
    }

    IEnumerator BossSurvivedIEnumerator()
    {

        int songIndex = MusicPlayerNew.Instance.SongIndex == -1 ? 0 : MusicPlayerNew.Instance.SongIndex;
        MusicPlayerNew.Instance.Stop();
        BlockerController.Instance.Enable(true);

        // BossHit starts the explosion series around the planet, whose end sets IsExplosionEnded.
        BossFightEffectController.Instance.BossHit(bossBody.transform.position);

        do
        {
            yield return 1;
        }
        while (!BossFightEffectController.Instance.IsExplosionEnded);

        // -1 passes no reward to the UI.
        BossFightUIController.Instance.OnBossFightEnd(false, -1);

        yield return StartCoroutine(ShowDefeated());

        MusicPlayerNew.Instance.Play(songIndex);

        // The boss leaves with the escape animation only after the defeat screen closes.
        BossEscape();
        BlockerController.Instance.Enable(false);
        EndBattle();
    }

    /// <summary>
    /// Clearing boss makes the next Boss read build new data. The spawned object is handed to
    /// DelayClear now, so a later fight replacing bossGameObject does not change what gets
    /// destroyed.
    /// </summary>
    void EndBattle()
    {
        if (bossDetector != null)
        {
            bossDetector.OnShowInCamera.RemoveAllListeners();
        }
        BossFightEffectController.Instance.EndWarning();
        isShownWarning = false;

        IsBattleStarted = false;
        MenuController.Instance.UpdateBossFightReadyGroup();
        boss = null;
        StartCoroutine(DelayClear(bossGameObject));
    }

    IEnumerator DelayClear(GameObject endedBoss)
    {
        // The five-second delay gives the die or escape animation time to play before the object
        // is destroyed.
        yield return new WaitForSeconds(5);
        Destroy(endedBoss);
    }

    /// <summary>
    /// return true if boss is on left , else return false
    /// </summary>
    public bool GetBossDirection()
    {

        Debug.Log("bossGameObject.transform.position: " + bossGameObject.transform.position + ",bossGameObject.transform.localPosition" + bossGameObject.transform.localPosition);
        // The sign of the body's world x decides the side, so x exactly 0 counts as left.
        if (bossBody.transform.position.x > 0)
        {
            Debug.Log("ufo is on the right");
            return false;
        }
        else
        {
            Debug.Log("ufo is on the left");
            return true;
        }
    }

    /// <summary>
    /// return true if boss fow visible
    /// </summary>
    public bool IsBossVisible
    {
        get
        {
           // Relies on BossAppear having set bossSpriteRender.
           return bossSpriteRender.isVisible;
        }
    }

    public void OnPauseButtonPressed()
    {
        // Back presses outside a running battle do nothing.
        if (!IsBattleStarted)
        {
            return;
        }

        IsPaused = true;
        PopupManager.Instance.ShowBossFightPausePopup();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Only losing focus matters; the fight pauses through the back-button path unless it is
        // not running or already paused.
        if (focusStatus) return;

        if (!IsBattleStarted) return;

        if (isPaused) return;

        OnPauseButtonPressed();
    }
}
