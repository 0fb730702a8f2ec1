/*
 * Turns a planet that carries buildings in slots 30 degrees apart, keeping only the five nearest
 * the focused slot visible. Scrolling, inertia and UpdateBuildingMap all change scrollAngle and
 * call RotatePlanet. RotatePlanet turns the planet and background, and UpdateBuilding then shows
 * the building entering view and hides the one leaving. GenerateBuildingMap assigns building ids
 * to slots alternating right and left of the base building, and IndexTransform wraps slot numbers
 * around the ring. Init must run before the other methods, since they read the arrays, maps and
 * bounds it builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetController : MonoBehaviour
{
    /// <summary>
    /// Names are passed through ToString to Animator.CrossFade, so each must match an animator
    /// state name exactly.
    /// </summary>
    private enum AnimationState { idle, spawn, start, upgrade, idle_hasVideo, blackout };

    [SerializeField]
    private Transform buildingGroup;
    [SerializeField]
    private Transform backgroundBuilding;
    [SerializeField]
    private Transform planet;
    [SerializeField]
    private Transform planetBody;
    [SerializeField]
    private SpriteRenderer sticker;
    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private AnimationCurve shakeCurve;
    [SerializeField]
    private AnimationCurve buildingShakeCurve;
    [SerializeField]
    private AnimationCurve endScrollCurve;
    [SerializeField]
    private GameObject upgradeEffect;
    [SerializeField]
    private Transform[] shakingFollowers;

    // || Constance Variable ||
    private const string buildingFileKey = "Buildings/Tier_";
    /// <summary>
    /// Base building prefabs are numbered by level plus one, from 1 to 5; see SetBuilding and
    /// UpgradeBaseBuilding.
    /// </summary>
    private const string baseBuildingFileKey = "Buildings/Tier_0_";

    private const int viewBuildingNumber = 5;
    private const int offsetBuildingNumber = 5;

    /// <summary>
    /// Slot offsets from the focused slot that stay visible; UpdateBuilding treats the first and
    /// last entries as the edges where buildings enter and leave.
    /// </summary>
    private int[] displayMap = new int[] { -2, -1, 0, 1, 2 };

    /// <summary>
    /// Degrees between neighbouring slots, which is also one focus step in UpdateBuilding.
    /// </summary>
    private const int FixedAngle = 30;

    /// <summary>
    /// Cap in degrees on how far one scroll call or one inertia step can turn the planet.
    /// </summary>
    private const float maxScrollAngle = 8;
    private const int initUpgradeEffectAmount = 5;
    private const float effectPosOffset = 1.2f;
    /// <summary>
    /// Seconds after the start animations resume before drag is enabled.
    /// </summary>
    private const float glowingTime = 3;
    private const int backgroundBuildingCellNumber = 8;
    /// <summary>
    /// Fraction of the planet's rotation given to the background layer; for example, 40 degrees of
    /// scroll turns it by 8.
    /// </summary>
    private const float backgroundDelay = 0.2f;

    /// <summary>
    /// Used both as the degrees per pair of steps when sizing a rotation in UpdateBuildingMap and
    /// as the cap on that step count.
    /// </summary>
    private const int maxRotateStep = 30;

    // || Variables ||
    private Transform[] buildings;
    private Animator[] animators;
    /// <summary>
    /// Each building's scale when first created; shaking squashes relative to it.
    /// </summary>
    private Vector3[] buildingScales;
    /// <summary>
    /// Ids of buildings currently meant to be visible; shaking only touches these.
    /// </summary>
    private List<int> activeBuildings;
    private float radius = 6.3f;

    private bool enableDrag;
    private BaseBuilding currentBaseBuilding;
    private Vector3 zVector = new Vector3(0, 0, 1);

    private List<Transform> upgradeEffects;
    private List<Animator> upgradeEffectAnimator;
    private List<bool> isUpgradeEffectAvailable;
    /// <summary>
    /// Maps slot position (0, 1, -1, 2, -2, ...) to building id; indexMap is the reverse.
    /// </summary>
    private Dictionary<int, int> buildingMap;
    private Dictionary<int, int> indexMap;
    /// <summary>
    /// True for the base building and for each building with investment above zero; EndRotate sets
    /// it when a building first spawns.
    /// </summary>
    private Dictionary<int, bool> buildingFlag;

    /// <summary>
    /// Number of slots on the ring; IndexTransform wraps positions using this and the two bounds
    /// below.
    /// </summary>
    private int planetBuildingSpace;
    /// <summary>
    /// Degrees of one full circuit of slots, 30 per slot.
    /// </summary>
    private float totalAngle;
    private int maxUpperBound;
    private int maxLowerBound;
    private Vector3 startPoint;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static PlanetController Instance;

    /// <summary>
    /// Fixed length of buildings, animators and buildingScales; UpdateBuildingMap ignores ids at or
    /// above it.
    /// </summary>
    private int totalBuildingNumber
    {
        get { return 19; }
    }

    public Transform Planet
    {
        get { return planet; }
    }

    public BaseBuilding CurrentBaseBuilding
    {
        get
        {
            // Needs Init to have built the buildings array. When nothing is cached, it falls back
            // to a BaseBuilding on the root of building 0.
            if (currentBaseBuilding == null && buildings[0] != null)
                currentBaseBuilding = buildings[0].GetComponent<BaseBuilding>();
            return currentBaseBuilding;
        }
    }

    public bool EnableDrag
    {
        get { return enableDrag; }
    }

    private int planetRequiredBuildingSpace
    {
        // One slot per available building, plus the slot 0 that GenerateBuildingMap always gives
        // the base building.
        get { return GameSave.AvailableBuildingCount + 1; }
    }

    public float Radius
    {
        get { return radius; }
    }

    void Awake()
    {
        Instance = this;
        
    }

    // || MonoBehaviour Functions ||
    bool isInit;
    /// <summary>
    /// Public and guarded, so an early external call runs Init once and Unity's own Start call then
    /// does nothing.
    /// </summary>
    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            Init();
        }
    }

    private float scrollAngle;

    public float PlanetRotation
    {
        get { return scrollAngle; }
    }

    /// <summary>
    /// Cancels any inertia glide, then adds angle times speed, capped at 8 degrees either way. For
    /// example, 20 adds 4 degrees, while 100 is capped at 8 and -100 at -8.
    /// </summary>
    public void ScrollInputControl(float angle)
    {
        if (isEndingScroll)
        {
            StopCoroutine(endScrollThread);
            isEndingScroll = false;
        }

        if (angle >= 0)
        {
            scrollAngle += Mathf.Min(maxScrollAngle, angle * speed);
        }
        else
        {
            scrollAngle += Mathf.Max(-maxScrollAngle, angle * speed);
        }

        RotatePlanet(scrollAngle);
    }

    bool isEndingScroll;
    float speed = 0.2f;
    float endTime = 0.5f;
    float endUpdatePeroid = 0.02f;
    IEnumerator endScrollThread;
    /// <summary>
    /// A flick under 10 in magnitude stops any running glide and starts no new one.
    /// </summary>
    public void EndScroll(float angle)
    {
        if (isEndingScroll)
        {
            StopCoroutine(endScrollThread);
        }
        if (Mathf.Abs(angle) < 10)
            return;

        isEndingScroll = true;
        endScrollThread = StepEndScroll(angle);
        StartCoroutine(endScrollThread);
    }

    public void StopScroll()
    {
        if (isEndingScroll)
        {
            isEndingScroll = false;
            StopCoroutine(endScrollThread);
        }
    }
    /// <summary>
    /// Runs endTime / endUpdatePeroid = 25 steps, 0.02 seconds apart. Each step adds the capped
    /// flick amount scaled by endScrollCurve at that step's progress, so the curve shapes how the
    /// glide slows.
    /// </summary>
    IEnumerator StepEndScroll(float angle)
    {
        int step = (int)(endTime / endUpdatePeroid);
        float maxRotate = angle >= 0 ? Mathf.Min(maxScrollAngle, angle * speed) : Mathf.Max(-maxScrollAngle, angle * speed);
        for (int i = 0; i < step; i++)
        {
            yield return new WaitForSeconds(endUpdatePeroid);
            scrollAngle += maxRotate * endScrollCurve.Evaluate((float)i / step);
            RotatePlanet(scrollAngle);
        }
        isEndingScroll = false;
        StopCoroutine(endScrollThread);
    }

    /// <summary>
    /// Order matters. The buildings array must be sized before InitBuildingData reads its length,
    /// and the flags and building map must exist before InitBuilding places anything. cacheFocus
    /// fixes the saved focus at startup as the reference slot for all later angles.
    /// </summary>
    void Init()
    {
        buildings = new Transform[totalBuildingNumber];

        startPoint = new Vector3(0, radius, 0);

        cacheFocus = GameSave.FocusingBuilding;
        previousRotation = 0;

        planetBuildingSpace = planetRequiredBuildingSpace;
        Debug.Log("Display building number: " + planetBuildingSpace);

        InitBuildingData();
        GenerateBuildingMap(planetBuildingSpace);

        InitBuilding();
        InitUpgradeEffect();

        PreloadPurchasedBuilding();
    }

    private void InitUpgradeEffect()
    {
        upgradeEffects = new List<Transform>();
        upgradeEffectAnimator = new List<Animator>();
        isUpgradeEffectAvailable = new List<bool>();

        // The child sits on the rim, radius + 1.2 above the planet centre, so rotating the parent
        // by a building's angle puts the effect above that building.
        Vector3 effPos = new Vector3(0, radius + effectPosOffset);
        for (int i = 0; i < initUpgradeEffectAmount; i++)
        {
            GameObject eff = Instantiate(upgradeEffect);
            Transform tran = eff.transform;
            tran.parent = planetBody;
            tran.name = "UpgradeEffect" + i;
            tran.localScale = Vector3.one;
            tran.localPosition = Vector3.zero;
            upgradeEffects.Add(tran);
            upgradeEffectAnimator.Add(eff.GetComponentInChildren<Animator>());
            tran.GetChild(0).localPosition = effPos;
            isUpgradeEffectAvailable.Add(true);
            eff.SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the pool each effect whose animator has reached the Finished state. Nothing else
    /// frees them, so this must be called repeatedly while effects play.
    /// </summary>
    public void RefreshUpgradeEffect()
    {
        for (int i = 0; i < isUpgradeEffectAvailable.Count; i++)
        {
            if (!isUpgradeEffectAvailable[i])
            {
                if (upgradeEffectAnimator[i].GetCurrentAnimatorStateInfo(0).IsName("Finished"))
                {
                    isUpgradeEffectAvailable[i] = true;
                    upgradeEffects[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Reuses the first free pooled effect. When all are busy, a new one is created, added to the
    /// pool as busy and played.
    /// </summary>
    private void PlayUpgradeEffect(int forBuilding, float angle)
    {
        for (int i = 0; i < isUpgradeEffectAvailable.Count; i++)
        {
            if (isUpgradeEffectAvailable[i])
            {
                upgradeEffects[i].localEulerAngles = new Vector3(0, 0, angle);
                isUpgradeEffectAvailable[i] = false;
                upgradeEffects[i].gameObject.SetActive(true);
                upgradeEffectAnimator[i].CrossFade("Animation_Upgrade", 0.0f);
                return;
            }
        }
        GameObject eff = Instantiate(upgradeEffect);
        Transform tran = eff.transform;
        tran.parent = planetBody;
        int count = upgradeEffects.Count;
        tran.name = "UpgradeEffect" + (count);
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;
        tran.GetChild(0).localPosition = new Vector3(0, radius + effectPosOffset);
        upgradeEffects.Add(tran);
        upgradeEffectAnimator.Add(eff.GetComponentInChildren<Animator>());
        isUpgradeEffectAvailable.Add(false);
        upgradeEffects[count].localEulerAngles = new Vector3(0, 0, angle);
        upgradeEffectAnimator[count].CrossFade("Animation_Upgrade", 0.0f);
    }

    /// <summary>
    /// Fills slots outward from 0, alternating sides. With buildingNo 5, ids 0 to 4 go to slots 0,
    /// 1, -1, 2, -2, which gives an upper bound of 2, a lower bound of -2 and totalAngle 150. With
    /// an even count the positive side gets the extra slot; 4 gives bounds 2 and -1.
    /// </summary>
    private void GenerateBuildingMap(int buildingNo)
    {
        buildingMap = new Dictionary<int, int>();
        indexMap = new Dictionary<int, int>();

        int amount = 0;

        buildingMap.Add(0, 0);
        indexMap.Add(0, 0);

        amount++;

        for (int i = 1; i < buildingNo; i++)
        {
            if (amount > 0)
            {
                maxUpperBound = amount;
            }
            else
            {
                maxLowerBound = amount;
            }

            buildingMap.Add(amount, i);
            indexMap.Add(i, amount);

            // Flips side, and moves one slot further out each time it returns to the positive
            // side.
            amount *= -1;
            if (amount > 0)
                amount++;
        }
        totalAngle = FixedAngle * buildingNo;
        Debug.Log("maxUpperBound: " + maxUpperBound + "; maxLowerBound: " + maxLowerBound);
    }

    List<int> startBuildingList;
    int showIndex;
    int hideIndex;
    int cacheFocus;
    int previousRotation;
    int focusRotation;
    bool requiredSpecialChecking;

    /// <summary>
    /// Places each invested building among the five slots around the saved focus, at its offset
    /// times 30 degrees; offset -2, for example, goes to -60. Each first animation starts at speed
    /// 0, so all hold their first frame until StartBuilding releases them together. A failed lookup
    /// only skips that slot.
    /// </summary>
    private void InitBuilding()
    {
        startBuildingList = new List<int>();
        activeBuildings = new List<int>();
        int index;
        for (int i = 0; i < displayMap.Length; i++)
        {
            try
            {
                index = buildingMap[IndexTransform(displayMap[i] + GameSave.FocusingBuilding)];
                if (buildingFlag[index])
                {
                    SetBuilding(index, true);
                    RotateBuilding(index, displayMap[i] * FixedAngle);

                    if (GameSave.IsTutorial)
                    {
                        //1st time tutorial no start animation -> go for idle
                        animators[index].CrossFade(AnimationState.idle.ToString(), 0.0f);
                    }
                    else
                    {
                        animators[index].CrossFade(AnimationState.start.ToString(), 0.0f);
                    }
                    animators[index].speed = 0;
                    startBuildingList.Add(index);
                    activeBuildings.Add(index);
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        StartCoroutine(StartBuilding(0.5f));
    }
    /// <summary>
    /// Unfreezes the start animations after time seconds, then keeps drag disabled for glowingTime
    /// more.
    /// </summary>
    IEnumerator StartBuilding(float time)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < startBuildingList.Count; i++)
        {
            animators[startBuildingList[i]].speed = 1;
        }
        yield return new WaitForSeconds(glowingTime);
        enableDrag = true;
    }

    private void InitBuildingData()
    {
        buildingFlag = new Dictionary<int, bool>();

        //Base Building will always spawn
        buildingFlag.Add(0, true);
        // Investment per id decides which buildings exist; the buildings array must already be
        // sized.
        for (int i = 1; i < buildings.Length; i++)
        {
            buildingFlag.Add(i, GameSave.GetInvestmentAmountByKey(i) > 0);
        }
        animators = new Animator[buildings.Length];
        buildingScales = new Vector3[buildings.Length];
    }

    /// <summary>
    /// Rounds the angle to the nearest slot step, with halves going away from zero: 44 gives 1, 46
    /// gives 2 and -46 gives -2. Only a change of step does any work. Moving left shows the slot at
    /// offset -2 from the new focus and hides offset +2 from the old focus; moving right does the
    /// mirror. Each change brings one building in and takes one out.
    /// </summary>
    void UpdateBuilding(float angle)
    {
        focusRotation = ((int)((angle) / FixedAngle + (angle > 0 ? 0.5f : -0.5f)));
        if (focusRotation == previousRotation)
        {
            return;
        }
        int i;
        if (previousRotation > focusRotation)
        {
            i = displayMap[0];
            showIndex = IndexTransform(focusRotation + cacheFocus + i);
            hideIndex = IndexTransform(GameSave.FocusingBuilding + displayMap[displayMap.Length - 1]);
        }
        else
        {
            i = displayMap[displayMap.Length - 1];
            showIndex = IndexTransform(focusRotation + cacheFocus + i);
            hideIndex = IndexTransform(GameSave.FocusingBuilding + displayMap[0]);
        }

        // A building that was still animating when it left view stays visible. On a later step,
        // the first flagged building that is no longer active and has reached idle is hidden, one
        // per call.
        if(requiredSpecialChecking)
            for (int buildingId = 0; buildingId < buildingFlag.Count; buildingId++)
            {
                //Hide
                if (buildingFlag[buildingId] && !activeBuildings.Contains(buildingId) && animators[buildingId] != null)
                {
                    if (animators[buildingId].GetCurrentAnimatorStateInfo(0).IsName(AnimationState.idle.ToString()))
                    {
                        HideBuilding(buildingId);
                        requiredSpecialChecking = false;
                        break;
                    }
                }
            }

        var index = buildingMap[showIndex];
        Debug.Log("Show Index: " + index);
        // Position is set before the flag check; RotateBuilding does nothing while the building
        // has not been loaded.
        RotateBuilding(index, (focusRotation + i) * FixedAngle);
        if (buildingFlag[index])
        {
            //Show, not distinguished current
            activeBuildings.Add(index);
            SetBuilding(index);
            
        }
        index = buildingMap[hideIndex];
        Debug.Log("Hide Index: " + index);
        // Only a building whose animator is idle is hidden, so a spawn or upgrade animation is not
        // cut off; otherwise the check above hides it later.
        if (animators[index] != null && animators[index].GetCurrentAnimatorStateInfo(0).IsName(AnimationState.idle.ToString()))
        {
            HideBuilding(index);
        }
        else
        {
            requiredSpecialChecking = true;                
        }
        activeBuildings.Remove(index);
        
        previousRotation = focusRotation;
        // The saved focus becomes the startup focus shifted by the current step, wrapped into the
        // slot range. The hide index above reads it as the previous focus.
        GameSave.FocusingBuilding = IndexTransform(focusRotation + cacheFocus);
    }

    /// <summary>
    /// Uses the same angle for the position (Calculation.Rotation2D of the point one radius above
    /// the centre) and for the z rotation, so position and tilt follow together.
    /// </summary>
    private void RotateBuilding(int index, float buildAngle)
    {
        if (buildings[index] != null)
        {
            Vector3 showPos = Calculation.Rotation2D(startPoint, buildAngle);
            buildings[index].localPosition = showPos;
            buildings[index].localEulerAngles = new Vector3(0, 0, buildAngle);
        }
    }

    /// <summary>
    /// The planet turns by minus the scroll angle, so a building placed at plus that angle in the
    /// planet's frame comes round to angle 0.
    /// </summary>
    public void RotatePlanetAndUpdateAngle(float angleDelta)
    {
        scrollAngle += angleDelta;
        planet.localEulerAngles = zVector * -scrollAngle;
        backgroundBuilding.localEulerAngles = zVector * -scrollAngle * backgroundDelay;
        UpdateBuilding(scrollAngle);
    }

    private void RotatePlanet(float angle)
    {
        planet.localEulerAngles = zVector * -angle;
        backgroundBuilding.localEulerAngles = zVector * -angle * backgroundDelay;
        UpdateBuilding(angle);
    }

    /// <summary>
    /// C# % keeps the sign, so the index is first brought within one ring, then shifted by one ring
    /// if it lies beyond the bounds. With 5 slots, 3 becomes -2, 7 becomes 2, and -3 stays -3 after
    /// % and then becomes 2.
    /// </summary>
    int IndexTransform(int index)
    {
        index %= planetBuildingSpace;
        if (index > maxUpperBound)
        {
            index -= planetBuildingSpace;
        }
        else if (index < maxLowerBound)
        {
            index += planetBuildingSpace;
        }
        return index;
    }

    /// <summary>
    /// Turns the planet to bring building id into focus; EndRotate then spawns the building, adds
    /// people or plays the upgrade effect. id must be a key of indexMap, that is, below
    /// planetBuildingSpace. A rotation still running is stopped and its EndRotate is run at once,
    /// so its spawn or effect is not lost.
    /// </summary>
    public void UpdateBuildingMap(int id, bool isUpgradeEffect = true, int otherId = -1)
    {
        //Beyond number of building
        if (id >= buildings.Length)
        {
            return;
        }

        if (isRotating)
        {
            StopCoroutine(rotateThread);
            EndRotate(cacheBuilding, cacheTarget, cacheIsUpgradeEffect, cacheOtherId);
        }

        // Rebuilds the slots when the available building count has changed since the map was made.
        if(planetBuildingSpace != planetRequiredBuildingSpace)
        {
            planetBuildingSpace = planetRequiredBuildingSpace;
            GenerateBuildingMap(planetBuildingSpace);
        }

        int accumulatedId = indexMap[id];

        float effectScrollAngle = scrollAngle % totalAngle;

        // The offset is measured from the focus at startup (cacheFocus), minus the scroll within
        // one circuit.
        float angle = (accumulatedId - cacheFocus) * FixedAngle - effectScrollAngle;
        // Wraps to the shorter way round. With 5 slots (a circuit of 150), slot -2, cacheFocus 0
        // and scroll 100 give -60 - 100 = -160; that is beyond 75, so 150 is added, giving -10.
        if (Mathf.Abs(angle) > 0.5f * totalAngle)
        {
            if (angle > 0)
            {
                angle -= totalAngle;
            }
            else
            {
                angle += totalAngle;
            }
        }
        // Set before the coroutine starts, because RotateToBuilding hands it to EndRotate as the
        // building's final angle.
        cacheTarget = scrollAngle + angle;
        // Two steps per started 30 degrees, at most 30 steps. For example, 60 degrees gives 4
        // steps, or 0.16 seconds at 0.04 each. An angle of 0 gives 0 steps, so EndRotate runs
        // inside StartCoroutine itself.
        int step = Mathf.CeilToInt(Mathf.Abs(angle / maxRotateStep)) * 2;
        if (step > maxRotateStep)
            step = maxRotateStep;

        rotateThread = RotateToBuilding(angle, id, isUpgradeEffect, otherId, step);
        StartCoroutine(rotateThread);
        cacheBuilding = id;
        cacheIsUpgradeEffect = isUpgradeEffect;
        cacheOtherId = otherId;
    }

    IEnumerator rotateThread;
    bool isRotating;
    int cacheBuilding;
    float cacheTarget;
    bool cacheIsUpgradeEffect;
    int cacheOtherId;
    /// <summary>
    /// Eases scrollAngle from its start by target degrees along animationCurve, with drag off until
    /// the end. The last step reaches the full target only if the curve evaluates to 1 at 1.
    /// </summary>
    IEnumerator RotateToBuilding(float target, int id, bool isUpgradeEffect, int otherId, int step = 24)
    {
        enableDrag = false;
        isRotating = true;
        float startAngle = scrollAngle;
        for (int i = 1; i <= step; i++)
        {
            yield return new WaitForSeconds(0.04f);

            scrollAngle = startAngle + target * animationCurve.Evaluate((float)i / step);
            Debug.Log("RotateToBuilding: " + scrollAngle);
            RotatePlanet(scrollAngle);
        }
        EndRotate(id, cacheTarget, isUpgradeEffect, otherId);
        enableDrag = true;
        isRotating = false;
        StopCoroutine(rotateThread);
    }

    /// <summary>
    /// angle is the final scroll angle, which is also the planet-frame angle a building needs to
    /// stand in focus. A building never invested in is loaded, placed, spawned and flagged. An
    /// invested one only gains people at investment amounts listed in AddPeopleRequirement.
    /// </summary>
    private void EndRotate(int id, float angle, bool isUpgradeEffect, int otherId)
    {
        if (id == 0)
        {
            if (isUpgradeEffect)
            {
                PlayUpgradeEffect(id, ConvertToRealWorldAngle(angle));
            }
            if (otherId != -1)
            {
                SpineAnimationController.Instance.AddPeople(otherId, angle, true);
            }
        }
        else
        {
            //Never Invest
            if (!buildingFlag[id])
            {
                SetBuilding(id);
                activeBuildings.Add( id);
                RotateBuilding(id, angle);
                animators[id].CrossFade(AnimationState.spawn.ToString(), 0.0f);
                SpineAnimationController.Instance.AddPeople(id, angle,false);
                buildingFlag[id] = true;
                cacheBuilding = -1;
            }
            else
            {
                if (GameSetting.AddPeopleRequirement.Contains(GameSave.GetInvestmentAmountByKey(id)))
                {                   
                    SpineAnimationController.Instance.AddPeople(id, angle, false);
                }
                if (isUpgradeEffect)
                {
                    PlayUpgradeEffect(id, ConvertToRealWorldAngle(angle));
                }
            }
        }   
    }

    /// <summary>
    /// % keeps the sign, so 400 gives 40 and -400 gives -40.
    /// </summary>
    private float ConvertToRealWorldAngle(float angle)
    {
        return angle % 360;
    }

    public void SetSticker(Sprite style)
    {
        sticker.sprite = style;
    }

    /// <summary>
    /// Accepts levels 0 to 4 and loads the base prefab for level plus one, keeping the old
    /// building's position and rotation. Asking for the current level does nothing.
    /// </summary>
    public void UpgradeBaseBuilding(int i)
    {
        if (i < 0 || i > 4)
            return;

        if (GameSave.BaseBuildingLevel != i)
        {
            GameSave.BaseBuildingLevel = i;
            var pos = buildings[0].localPosition;
            var angle = buildings[0].localEulerAngles;

            Destroy(buildings[0].gameObject);
            buildings[0] = LoadBaseBuilding(i + 1).transform;
            currentBaseBuilding = buildings[0].GetComponentInChildren<BaseBuilding>();
            buildings[0].gameObject.SetActive(true);
            animators[0] = buildings[0].GetComponentInChildren<Animator>();
            buildings[0].localPosition = pos;
            buildings[0].localEulerAngles = angle;
            animators[0].CrossFade(AnimationState.upgrade.ToString(), 0.0f);
        }
    }

    float shakeDuration = 0.2f;
    float updatePeroid = 0.04f;
    public IEnumerator shakingThread;

    bool isShaking = false;
    /// <summary>
    /// A shake still running is stopped and reset to the curves' midpoint before the new one
    /// starts.
    /// </summary>
    public void ShakePlanet()
    {
        if (isShaking)
        {
            StopCoroutine(shakingThread);
            StopShake();
        }
        isShaking = true;
        shakingThread = Shaking();
        StartCoroutine(shakingThread);
        SpineAnimationController.Instance.ShakePeople();
    }
    /// <summary>
    /// Runs shakeDuration / updatePeroid frames, rounded up, advancing t evenly to 1. The planet
    /// body and followers scale uniformly by shakeCurve(t). Each visible active building is
    /// squashed from its stored scale, with x divided and y multiplied by buildingShakeCurve(t); a
    /// value of 1.25 gives x 0.8 and y 1.25 times.
    /// </summary>
    IEnumerator Shaking()
    {
        int frameNo = Mathf.CeilToInt(shakeDuration / updatePeroid);
        float increase = 1f / frameNo;
        float count = 0;
        for (int i = 1; i <= frameNo; i++)
        {
            yield return new WaitForSeconds(updatePeroid);
            count += increase;
            var updateScale = Vector3.one * shakeCurve.Evaluate(count);
            
            planetBody.localScale = updateScale;

            if (shakingFollowers != null)
            {
                for (int j = 0; j < shakingFollowers.Length; j++)
                {
                    shakingFollowers[j].localScale = updateScale;
                }
            }

            float change = buildingShakeCurve.Evaluate(count);
            for (int j = 0; j < activeBuildings.Count; j++)
            {
                int index = activeBuildings[j];
                if (buildings[index].gameObject.activeSelf)
                {
                    buildings[index].localScale = new Vector3(buildingScales[index].x / change, buildingScales[index].y * change);
                }

            }
        }
        isShaking = false;
        StopCoroutine(shakingThread);
    }

    void StopShake()
    {
        // Applies both curves at 0.5 to the same objects the shake touches.
        var updateScale = Vector3.one * shakeCurve.Evaluate(0.5f);
        planetBody.localScale = updateScale;

        if (shakingFollowers != null)
        {
            for (int j = 0; j < shakingFollowers.Length; j++)
            {
                shakingFollowers[j].localScale = updateScale;
            }
        }

        float change = buildingShakeCurve.Evaluate(0.5f);
        for (int j = 0; j < activeBuildings.Count; j++)
        {
            int index = activeBuildings[j];
            if (buildings[index].gameObject.activeSelf)
            {
                buildings[index].localScale = new Vector3(buildingScales[index].x / change, buildingScales[index].y * change);
            }
        }
    }

    //Build or Show
    private void SetBuilding(int key, bool isShow = true)
    {
        // An existing building is only shown or hidden. Otherwise the prefab is loaded and its
        // animator and scale are cached. The base building uses level plus one clamped to 1..5,
        // and sets currentBaseBuilding only above level 0.
        if (buildings[key] != null)
        {
            buildings[key].gameObject.SetActive(isShow);
        }
        else
        {
            //Building
            if (key == 0)
            {
                var currentBuildingLevel = Mathf.Max(1, Mathf.Min(GameSave.BaseBuildingLevel + 1, 5));
                buildings[key] = LoadBaseBuilding(currentBuildingLevel).transform;
                var bb = buildings[key].GetComponentInChildren<BaseBuilding>();
                if (GameSave.BaseBuildingLevel > 0)
                    if (bb != null)
                    {
                        currentBaseBuilding = bb;
                    }
            }
            else
            {
                buildings[key] = LoadBuilding(key).transform;
            }
            animators[key] = buildings[key].GetComponentInChildren<Animator>();
            if (null == animators[key])
            {
                Debug.Log("---->>>Cannot Found Animator: " + key);
            }

            // Original scale, read by shaking and StopShake.
            buildingScales[key] = buildings[key].localScale;

            if (!isShow)
            {
                buildings[key].gameObject.SetActive(isShow);                
            }
        }
    }

    /// <summary>
    /// Creates every invested building not yet created, hidden, so later showing only toggles it.
    /// </summary>
    private void PreloadPurchasedBuilding()
    {

        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildingFlag[i] && buildings[i] == null)
            {
                //Active State is Important for sorting attach infront/ behind 3D object
                SetBuilding(i, false);
            }
        }
    }

    //Hide
    private void HideBuilding(int key)
    {
        if (buildings[key] != null)
        {
            buildings[key].gameObject.SetActive(false);
        }

    }

    private GameObject LoadBuilding(int i)
    {
        // Loads the Buildings/Tier_ prefab for this id and parents it under buildingGroup.
        GameObject res = Instantiate(Resources.Load(buildingFileKey + i)) as GameObject;
        res.transform.SetParent(buildingGroup);
        return res;
    }

    private GameObject LoadBaseBuilding(int i)
    {
        GameObject res = Instantiate(Resources.Load(baseBuildingFileKey + i)) as GameObject;
        res.transform.SetParent(buildingGroup);
        return res;
    }

    public void SetBackToBaseBuilding()
    {
        // Rotates back to the base building with no effect and no people.
        UpdateBuildingMap(0, false, -1);
    }

    public void OpenMainBuilding()
    {
        // Replays the base building's start animation; animators[0] must already exist.
        animators[0].CrossFade(AnimationState.start.ToString(), 0.0f);
    }
}
