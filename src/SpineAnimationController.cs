using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CalviNor;

/// <summary>
/// The people of the planet, drawn as Spine skeletons. Each person stands on the planet at an
/// angle (in the planet's own frame, so people turn with it); the saved people are placed when
/// the queue reaches this controller, bought ones are added next to their building, and the UFO
/// can lift one away.
/// </summary>
public class SpineAnimationController : QueueObject
{
    public static SpineAnimationController Instance;

    const string idleAnimation = "idle";
    const string jumpAnimation = "jump";
    const string catchAnimation = "catch";
    const float jumpDuration = 0.3f;
    const float catchSpeed = 2f;
    const float fallSpeed = 4f;
    const float spawnAngleRange = 10f;

    [SerializeField]
    private GameObject peoplePrefab;
    [SerializeField]
    private Transform peopleGroup;

    class People
    {
        public int id;
        public Transform pivot;
        public Transform body;
        public SkeletonAnimation skeleton;
    }

    List<People> peoples = new List<People>();

    People catchTarget;
    People candidate;
    MethodVoid onCaught;
    IEnumerator catchThread;

    void Awake()
    {
        Instance = this;
    }

    #region Queue
    public override void QueueStart()
    {
        Status = QueueStatus.Executing;
        InitPeople();
        QueueCompleted();
    }

    public override void QueueCompleted()
    {
        Status = QueueStatus.Completed;
    }
    #endregion

    /// <summary>
    /// Places the saved people, spread around the planet.
    /// </summary>
    void InitPeople()
    {
        int key = Mathf.Max(GameSave.HighestPeopleLevel, GameSave.HighestPermanentPeopleLevel);
        for (int i = 0; i <= key; i++)
        {
            int amount = GameSave.GetTotalPeopleAmountByKey(i);
            for (int j = 0; j < amount; j++)
            {
                SpawnPeople(i, Random.Range(0f, 360f));
            }
        }
        Debug.Log("People on planet: " + peoples.Count);
    }

    /// <summary>
    /// A new person by building id (placed by the base building when isBase), counted in the save.
    /// </summary>
    public void AddPeople(int id, float angle, bool isBase)
    {
        GameSave.AddPeopleByKey(id);
        SpawnPeople(id, angle + Random.Range(-spawnAngleRange, spawnAngleRange));
        Debug.Log("Add people: " + id + (isBase ? " at base" : "") + ", total " + GameSave.TotalPeopleCount);
    }

    void SpawnPeople(int id, float angle)
    {
        GameObject obj = Instantiate(peoplePrefab);
        obj.name = "People_" + id;
        People people = new People();
        people.id = id;
        people.pivot = obj.transform;
        people.pivot.SetParent(peopleGroup);
        people.pivot.localPosition = Vector3.zero;
        people.pivot.localScale = Vector3.one;
        people.pivot.localEulerAngles = new Vector3(0, 0, angle);
        people.skeleton = obj.GetComponentInChildren<SkeletonAnimation>();
        people.body = people.skeleton.transform;
        people.body.localPosition = new Vector3(0, PlanetController.Instance.Radius, 0);
        obj.SetActive(true);
        people.skeleton.state.SetAnimation(0, idleAnimation, true);
        peoples.Add(people);
    }

    #region UFO
    /// <summary>
    /// The angle (in the UFO's frame, 0 to 360) of a person it may take, or -1 when there is none
    /// or a catch is running.
    /// </summary>
    public float RandomCatch()
    {
        if (catchTarget != null || peoples.Count == 0)
            return -1;
        candidate = peoples.GetRandomValue();
        return WorldAngle(candidate);
    }

    float WorldAngle(People people)
    {
        return Calculation.ConvertToPositiveAngle(people.pivot.eulerAngles.z);
    }

    /// <summary>
    /// Lifts the person nearest to the UFO's angle up to the given height; onCaught runs once the
    /// person is taken.
    /// </summary>
    public void StartCatch(MethodVoid onCaught, float height, float angle)
    {
        if (catchTarget != null || peoples.Count == 0)
            return;
        catchTarget = candidate;
        if (catchTarget == null || !peoples.Contains(catchTarget))
            catchTarget = Nearest(angle);
        this.onCaught = onCaught;
        catchTarget.skeleton.state.SetAnimation(0, catchAnimation, true);
        catchThread = Catching(height);
        StartCoroutine(catchThread);
    }

    People Nearest(float angle)
    {
        People nearest = peoples[0];
        float min = 360;
        for (int i = 0; i < peoples.Count; i++)
        {
            float dif = Mathf.Abs(Mathf.DeltaAngle(WorldAngle(peoples[i]), angle));
            if (dif < min)
            {
                min = dif;
                nearest = peoples[i];
            }
        }
        return nearest;
    }

    IEnumerator Catching(float height)
    {
        while (catchTarget.body.localPosition.y < height)
        {
            yield return null;
            catchTarget.body.localPosition += new Vector3(0, catchSpeed * Time.deltaTime, 0);
        }
        CatchEnd(true);
    }

    /// <summary>
    /// success: the person is taken (lost from the planet and the save) and the UFO is told;
    /// otherwise the person falls back to the ground.
    /// </summary>
    public void CatchEnd(bool success)
    {
        if (catchTarget == null)
            return;
        StopCoroutine(catchThread);
        People people = catchTarget;
        catchTarget = null;
        if (success)
        {
            peoples.Remove(people);
            Destroy(people.pivot.gameObject);
            LosePeople(people.id);
            Debug.Log("People kidnapped: " + people.id + ", total " + GameSave.TotalPeopleCount);
            if (onCaught != null)
                onCaught();
        }
        else
        {
            StartCoroutine(Falling(people));
        }
        onCaught = null;
    }

    void LosePeople(int id)
    {
        if (PlayerPrefs.GetInt(GameSave.PeopleKey + id, 0) > 0)
        {
            PlayerPrefs.SetInt(GameSave.PeopleKey + id, PlayerPrefs.GetInt(GameSave.PeopleKey + id, 0) - 1);
            GameSave.PeopleCount--;
        }
        else if (PlayerPrefs.GetInt(GameSave.PermanentPeopleKey + id, 0) > 0)
        {
            PlayerPrefs.SetInt(GameSave.PermanentPeopleKey + id, PlayerPrefs.GetInt(GameSave.PermanentPeopleKey + id, 0) - 1);
            GameSave.PermanentPeopleCount--;
        }
    }

    IEnumerator Falling(People people)
    {
        float ground = PlanetController.Instance.Radius;
        while (people.body != null && people.body.localPosition.y > ground)
        {
            yield return null;
            people.body.localPosition = new Vector3(0, Mathf.Max(ground, people.body.localPosition.y - fallSpeed * Time.deltaTime), 0);
        }
        if (people.skeleton != null)
            people.skeleton.state.SetAnimation(0, idleAnimation, true);
    }
    #endregion

    /// <summary>
    /// Everyone on the ground jumps with the planet's shake, then idles again.
    /// </summary>
    public void ShakePeople()
    {
        for (int i = 0; i < peoples.Count; i++)
        {
            if (peoples[i] != catchTarget)
                peoples[i].skeleton.state.SetAnimation(0, jumpAnimation, false);
        }
        CancelInvoke("BackToIdle");
        Invoke("BackToIdle", jumpDuration);
    }

    void BackToIdle()
    {
        for (int i = 0; i < peoples.Count; i++)
        {
            if (peoples[i] != catchTarget)
                peoples[i].skeleton.state.SetAnimation(0, idleAnimation, true);
        }
    }
}
