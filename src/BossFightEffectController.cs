/*
 * Plays the visual and sound effects of the boss fight and reports back to BossFightController
 * through shared state. Hit animates a colored laser from the tap to the boss and runs a callback
 * on arrival, which is where the controller applies damage. Explosion series set the public
 * IsExplosionEnded flag when done, which the fight endings poll. PlayAlertEffect sets the
 * controller's IsBattleStarted after five seconds, letting the battle begin. Only one vortex and
 * one warning object are tracked at a time, so each new one replaces the reference to the last.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using CalviNor.UIAnimation;
using CalviNor;
using UnityEngine.UI;
using PGMusic;

public class BossFightEffectController : SceneInstance<BossFightEffectController>
{
    /// <summary>
    /// Set true at the end of each explosion series and cleared only by BossFightController at the
    /// start of a fight.
    /// </summary>
    public bool IsExplosionEnded;

    [SerializeField]
    private float laserSpeed = 50;

    [SerializeField]
    Text cautionTitle;

    [SerializeField]
    UITweenColor[] timeBarMinusEffects;
    [SerializeField]
    Transform TimerTransform;

    [SerializeField]
    int explsionCount = 30;

    /// <summary>
    /// Each explosion picks one of these prefab names at random.
    /// </summary>
    string[] explosionName = { "explosion_1", "explosion_2", "explosion_world" };
  
    GameObject temVortexTornado;

    GameObject temWarning;

    private void Awake()
    {
        instance = this;
        Init();
    }

    public void Init()
    {
        // Loads all assets under the folder the effects are spawned from when the object wakes.
        Resources.LoadAll("Prefab/BossFight");

    }

    /// <summary>
    /// The color comes from the tap's screen position, with y scaled by 0.9, and tints the start,
    /// laser and impact particles; a powered-up laser keeps its own trail and particle colors. The
    /// flight takes distance over laserSpeed seconds, e.g. 10 units at 50 per second take 0.2
    /// seconds. callback gets mousePositionY only on arrival.
    /// </summary>
    public void Hit(Vector3 fromPosition, Vector3 toPosition,int mousePositionY, MethodInt callback, bool isPoweredUp)
    {
        GameObject startVFX = ReuseableObjectManager.Instantiate("Prefab/BossFight/" + (isPoweredUp ? "start_2" : "start"), transform);

        startVFX.transform.position = fromPosition;

        Color assignColor = TapWithPatternSymbol.GetColorFromSpectrum(UnityEngine.Input.mousePosition.x / Screen.width, UnityEngine.Input.mousePosition.y / Screen.height * 0.9f);

        SetParticleColor(startVFX.GetComponentsInChildren<ParticleSystem>(), assignColor, true);

        DeactivateByTime deactivateStartVFX = startVFX.GetComponent<DeactivateByTime>();
        if (deactivateStartVFX == null)
        {
            deactivateStartVFX = startVFX.AddComponent<DeactivateByTime>();
        }
        // Each spawned effect gets a DeactivateByTime, added if the prefab lacks one, so it
        // switches itself off after the given seconds.
        deactivateStartVFX.Deactivate(1);

        GameObject laser = ReuseableObjectManager.Instantiate(isPoweredUp ? "Prefab/BossFight/laser_3" : "Prefab/BossFight/laser_2", transform);

        laser.transform.position = fromPosition;

        TrailRenderer trail = laser.GetComponent<TrailRenderer>();
        trail.sortingLayerName = "BossFight";

        if (!isPoweredUp)
        {
            trail.material.SetColor("_TintColor", assignColor);
            SetParticleColor(laser.GetComponentsInChildren<ParticleSystem>(), assignColor, true);
        }

        PointToPointAnimator ptpAnimator = laser.GetComponent<PointToPointAnimator>();
        if (ptpAnimator == null)
        {
            ptpAnimator = laser.AddComponent<PointToPointAnimator>();
        }

        DeactivateByTime deactivateTrailFX = laser.GetComponent<DeactivateByTime>();
        if (deactivateTrailFX == null)
        {
            deactivateTrailFX = laser.AddComponent<DeactivateByTime>();
        }

        // The laser is rotated to the direction from start to target, minus 90 degrees.
        float angle = Calculation.RadiansToAngle(CalroTro.VectorAngle2D(toPosition - fromPosition)) - 90;

        laser.transform.localEulerAngles = new Vector3(0, 0, angle);

        ptpAnimator.Play(fromPosition, toPosition, Vector3.Distance(fromPosition, toPosition) / laserSpeed, PointToPointAnimator.PathType.StraightLine);
        ptpAnimator.SetCallback(() =>
        {
            SoundManager.Instance.Play("spaceship_impact", false);

            GameObject hitFX = ReuseableObjectManager.Instantiate("Prefab/BossFight/" + (isPoweredUp ? "hurt_2" : "hurt"), transform);
            hitFX.transform.position = toPosition;
            SetParticleColor(hitFX.GetComponentsInChildren<ParticleSystem>(), assignColor, true);

            DeactivateByTime deactivateEffect = hitFX.GetComponent<DeactivateByTime>();
            if (deactivateEffect == null)
            {
                deactivateEffect = hitFX.AddComponent<DeactivateByTime>();
            }

            deactivateEffect.Deactivate(0.9f);
            // The damage callback runs before the trail is set to switch off 0.3 seconds later.
            callback(mousePositionY);

            deactivateTrailFX.Deactivate(0.3f);
        });
    }

    public void SetParticleColor(ParticleSystem[] particleSystems, Color color, bool keepAlpha)
    {
        if (particleSystems != null && particleSystems.Length > 0)
        {
            if (keepAlpha)
            {
                // With keepAlpha, the first system's alpha is used for all of them while the color
                // replaces every start color; a null or empty array does nothing.
                color.a = particleSystems[0].startColor.a;
            }

            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].startColor = color;
            }
        }
    }

    public void BossHit(Vector3 position)
    {
        GameObject bossHitEffect = ReuseableObjectManager.Instantiate("Prefab/BossFight/boss_hit", transform);
        bossHitEffect.transform.position = position;

        DeactivateByTime deactivateBossHit = bossHitEffect.GetComponent<DeactivateByTime>();
        if (deactivateBossHit == null)
        {
            deactivateBossHit = bossHitEffect.AddComponent<DeactivateByTime>();
        }
        deactivateBossHit.Deactivate(0.9f);

        // Explodes around the planet rather than the boss and sets IsExplosionEnded when done.
        StartCoroutine(ExplodeIEnumerator(false));
    }

 
    public void Explode(bool bossPosition = false)
    {
        StartCoroutine(ExplodeIEnumerator(bossPosition));
    }

    /// <summary>
    /// Spawns explsionCount explosions 0.05 seconds apart, about 1.5 seconds for the default 30,
    /// with the sound on every third one (10 sounds for 30).
    /// </summary>
    IEnumerator ExplodeIEnumerator(bool bossPosition)
    {
        SceneInstance<CameraShaker>.Instance.Shake(10);
        float radius = bossPosition ? 1f : PlanetController.Instance.Radius;

        // Around the boss, the center is its body, or (0, 3, 0) if there is none; otherwise it is
        // the planet's bottom at (0, -radius, 0).
        Vector3 explosionCenter = bossPosition ? SceneInstance<BossFightController>.Instance.BossTransform == null ? Vector3.up * 3 : SceneInstance<BossFightController>.Instance.BossTransform.position : new Vector3(0, -radius, 0);

        for (int i = 0; i < explsionCount; i++)
        {
            if (i % 3 == 0)
            {
                SoundManager.Instance.Play("spaceship_explode", false); // explode sound
            }
            string effect = explosionName[UnityEngine.Random.Range(0, explosionName.Length)];

            GameObject explosion = ReuseableObjectManager.Instantiate("Prefab/BossFight/" + effect, transform);

            // In the boss case the radius is applied twice, but it is 1 there; in the planet case
            // the random point is scaled by the planet radius.
            Vector3 p = (bossPosition ? CalroTro.RandomCirclePoint() * radius : CalroTro.RandomCirclePoint()) * radius + explosionCenter;

            explosion.transform.position = p;

            Debug.Log(p.ToString());

            DeactivateByTime deactivateExplosion = explosion.GetComponent<DeactivateByTime>();
            if (deactivateExplosion == null)
            {
                deactivateExplosion = explosion.AddComponent<DeactivateByTime>();
            }

            deactivateExplosion.Deactivate(0.9f);

            yield return new WaitForSeconds(0.05f);
        }

        IsExplosionEnded = true;
    }

    public void AddVortexTornado(Transform target)
    {
        temVortexTornado = ReuseableObjectManager.Instantiate("Prefab/BossFight/VortexTornado_loop", target);
        temVortexTornado.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Destroys the tracked vortex outright; used when the boss dies.
    /// </summary>
    public void EndVortexTornado()
    {
        if (temVortexTornado != null)
        {
            Destroy(temVortexTornado);
        }
    }

    /// <summary>
    /// Hides the tracked vortex and plays the end effect at the target for 1.5 seconds; used when
    /// the boss escapes or teleports.
    /// </summary>
    public void EndVortexTornado(Transform target)
    {
        if (temVortexTornado != null)
        {
            temVortexTornado.SetActive(false);
        }

        GameObject teleportFX = ReuseableObjectManager.Instantiate("Prefab/BossFight/VortexTornado_end", transform);
        teleportFX.transform.position = target.position;

        DeactivateByTime deactivateTeleportFX = teleportFX.GetComponent<DeactivateByTime>();
        if (deactivateTeleportFX == null)
        {
            deactivateTeleportFX = teleportFX.AddComponent<DeactivateByTime>();
        }
        deactivateTeleportFX.Deactivate(1.5f);
    }

    /// <summary>
    /// A zero sizeDelta makes the warning match its anchors; the no-text version is also placed at
    /// its anchors by a zero anchoredPosition.
    /// </summary>
    public void Warning(bool showText = true)
    {
        if (showText)
        {
            temWarning = ReuseableObjectManager.Instantiate("Prefab/BossFight/Warning", MainUIController.Instance.MainCanvas.transform);
            temWarning.rectTransform().sizeDelta = Vector2.zero;
        }
        else
        {
            temWarning = ReuseableObjectManager.Instantiate("Prefab/BossFight/WarningWithNoText", MainUIController.Instance.MainCanvas.transform);
            temWarning.rectTransform().anchoredPosition = Vector2.zero;
            temWarning.rectTransform().sizeDelta = Vector2.zero;
        }
    }

    public void EndWarning()
    {
        if (temWarning != null)
        {
            temWarning.gameObject.SetActive(false);
        }
    }

    public void PlayAlertEffect()
    {
        StartCoroutine(PlayAlertEffectCourtine());
    }

    IEnumerator PlayAlertEffectCourtine()
    {
        SoundManager.Instance.Play("spaceship_startup", false); // air raid draw in
        SoundManager.Instance.Play("air_raid_siren", false); // air raid siren


        Warning();
        yield return new WaitForSeconds(5);

        // Hides the caution title and the warning, then sets IsBattleStarted, which the
        // controller's start coroutine waits for.
        cautionTitle.gameObject.SetActive(false);
        temWarning.SetActive(false);
        SceneInstance<BossFightController>.Instance.IsBattleStarted = true;
    }

    public void OnTapMiss()
    {
        // Misses while calibration mode is on, which StartBattleIEnumerator turns on, show
        // nothing.
        if (TapWithBeat.instance.CalibrationMode) return;

        foreach (UITweenColor uiTween in timeBarMinusEffects)
        {
            uiTween.Play();
        }

        GameObject temPunishment = ReuseableObjectManager.Instantiate("Prefab/BossFight/MissTimePunishment", TimerTransform);

        temPunishment.rectTransform().anchoredPosition = new Vector2(0, -20);

        temPunishment.GetComponent<UITweenPosition>().PlayForward();

        // The label is the second Text under the prefab and shows 5 seconds plus half a second per
        // missed beat, with no decimals: 4 missed beats show "-7s".
        temPunishment.GetComponentsInChildren<Text>()[1].text = "-" + (5 + SceneInstance<BossFightController>.Instance.TotalMissBeat * 0.5f).ToString("####") + "s";
    }
}
