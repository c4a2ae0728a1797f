using System;
using UnityEngine;

/// <summary>
/// Counts the player's time and active days (TechMgr.Stats); the record is an OGStatsDb kept by
/// the datastore, which saves it with the other models on pause.
/// </summary>
public class OGStats : BasePlugin
{
    /// <summary>Share of new users (percent) put in the analytics sample.</summary>
    private const int SampleRangePercent = 10;

    public OGStatsDb db;

    /// <summary>Seconds since this session started.</summary>
    public float AppTimeInSeconds { get; private set; }

    /// <summary>Seconds over all sessions.</summary>
    public int AccumAppTimeInSeconds { get { return (int)db.appTimeInSeconds; } }

    public override void Init()
    {
        db = TechMgr.Datastore.GetModel<OGStatsDb>();
        DateTime now = DateTime.UtcNow;
        if (string.IsNullOrEmpty(db.userGuid))
        {
            db.userGuid = Guid.NewGuid().ToString();
            db.isUserInSampleRange = UnityEngine.Random.Range(0, 100) < SampleRangePercent;
            db.dateTimeFirstActive = now;
            db.numOfDaysActive = 1;
        }
        else if (db.dateTimeLastActive.Date != now.Date)
        {
            db.numOfDaysActive++;
        }
        db.dateTimeLastActive = now;
        db.numOfDaysInstalled = (now - db.dateTimeFirstActive).Days;
        TechMgr.Datastore.SaveModelToDisk<OGStatsDb>();
        if (LogEnabled)
        {
            Debug.LogFormat("[OGStats] user={0} daysInstalled={1} daysActive={2}", db.userGuid, db.numOfDaysInstalled, db.numOfDaysActive);
        }
    }

    void Update()
    {
        if (db == null) return;
        AppTimeInSeconds += Time.unscaledDeltaTime;
        db.appTimeInSeconds += Time.unscaledDeltaTime;
    }
}

/// <summary>
/// The saved record of TechMgr.Stats.
/// </summary>
[Serializable]
public class OGStatsDb
{
    public string userGuid = string.Empty;
    public bool isUserInSampleRange;
    public bool hasOpenedBackdoor;
    public double appTimeInSeconds;
    public int numOfDaysInstalled;
    public int numOfDaysActive;
    public DateTime dateTimeFirstActive = DateTime.UtcNow;
    public DateTime dateTimeLastActive = DateTime.UtcNow;
}
