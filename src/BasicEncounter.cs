/*
 * Schedules encounters of three types on a countdown and plays them through a shared queue.
 * InitEncounter picks the spawn range for the type. SetEncounter draws a random countdown and
 * starts counting. CountDown is then ticked until it reports ready, after which PlayInQueue hands
 * the object to the queue, whose QueueStart runs Play.
 */
using System.Collections.Generic;

public struct Spawn
{
    public int maxSpawn;
    public int minSpawn;

    public Spawn(int min, int max)
    {
        this.maxSpawn = max;
        this.minSpawn = min;
    }
}

public abstract class BasicEncounter : CalviNor.QueueObject
{
    /// <summary>
    /// Both bounds are inclusive. A type missing here makes InitEncounter throw
    /// KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<EncounterType, Spawn> EncounterSpawn = new Dictionary<EncounterType, Spawn>()
    {
        {EncounterType.UFO, new Spawn(15, 30)},
        { EncounterType.Events, new Spawn(5, 10)},
        { EncounterType.Mail, new Spawn(10, 12)}
    };

    public override void QueueStart()
    {
        Status = CalviNor.QueueStatus.Executing;
        Play();
    }

    public override void QueueCompleted()
    {
        Status = CalviNor.QueueStatus.Completed;
    }

    public EncounterType Type { get { return type; } }

    public int AssignedEffectId { get { return assignedEffectId; } set { assignedEffectId = value; } }
    public int CacheEffectId { get { return cacheEffectId; } set { cacheEffectId = value; } }

    public EncunterStatus EncounterStatus { get { return encounterStatus; } }

    int cacheEffectId;

    EncounterType type;
    Spawn spawn;
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, hence the +1, so UFO draws from 15 to
    /// 30.
    /// </summary>
    private int SpawnInterval { get { return UnityEngine.Random.Range(spawn.minSpawn, spawn.maxSpawn+1); } }

    int countDownTime;

    int assignedEffectId;

    EncunterStatus encounterStatus;

    private void GenerateSpawnInterval()
    {
        countDownTime = SpawnInterval;
    }

    protected virtual void ExecuteEffect()
    {
        BonusEffectController.ExecuteBonusEffect(cacheEffectId, false);
    }

    /// <summary>
    /// With countDownTime at 1, one call drops it to 0, switches to Waiting and returns true. Later
    /// calls keep returning true while Waiting and false in any other status.
    /// </summary>
    public bool CountDown()
    {
        if(encounterStatus == EncunterStatus.Counting)
        {
            countDownTime--;
            if(countDownTime > 0)
            {
                return false;
            }
            encounterStatus = EncunterStatus.Waiting;
            return true;
        }
        else if (encounterStatus == EncunterStatus.Waiting)
        {
            return true;
        }
        return false;
    }

    public virtual void InitEncounter(EncounterType type)
    {
        this.type = type;
        spawn = EncounterSpawn[type];
        encounterStatus = EncunterStatus.Idle;
    }

    public virtual void SetEncounter(int assignedEffectId)
    {
        // Passing -1 keeps the previously assigned effect id.
        if (assignedEffectId != -1)
        {
            this.assignedEffectId = assignedEffectId;
        }
        GenerateSpawnInterval();
        encounterStatus = EncunterStatus.Counting;
    }

    public void PlayInQueue()
    {
        CalviNor.QueueSystem.AddQueueWithExecution(this);
    }

    public virtual void Play()
    {
        encounterStatus = EncunterStatus.Playing;
        // ExecuteEffect reads the cache, so the effect uses the id as it was when play began, even
        // if AssignedEffectId changes afterwards.
        cacheEffectId = assignedEffectId;
    }

    public virtual void End()
    {
        encounterStatus = EncunterStatus.EndProcessing;
    }
}
