/*
 * Holds one player's analytics record: identity fields, values captured from the device, activity
 * counters, and lists of events, sessions, versions and rate-us results.
 * `__UpdateFieldsBeforeUploading` refreshes the record by pulling current values from `OGKey`,
 * `TechMgr.Stats.db`, `TechMgr.NativeHelper`, `TechMgr.Geoip` and `OGPlatform`, so it has to run
 * before each upload. Events and sessions are appended elsewhere and kept as nested serializable
 * types. Fields marked `NonSerialized` hold runtime-only session state and are left out of
 * formatter-based serialization; `XmlSerializer` honours only `XmlIgnore`.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

/// <summary>
/// `Serializable` lets runtime formatters write the public fields; the nested types carry the same
/// attribute so the lists inside serialize with them.
/// </summary>
[System.Serializable]
public class AnalyticsAutoDB
{
    // Do not change this value. It should be instruction only.
    [System.NonSerialized]
    [XmlIgnore]
    public int AppDbSchemaVersion = 1;


    #region PlayerInformation

    /// <summary>
    /// Starts as an empty string, not null; nothing in this class assigns it afterwards.
    /// </summary>
    public string playerName = string.Empty;
    public string sku;
    public string userGuid;
    public string uniqueDeviceID;
    public string versionCode;

    // automatically assigned, in order to deliver different versions of db to separate collections
    // YOU DO NOT NEED TO CHANGE THIS MANUALLY
    public string mongoDbCollectionName;
    /// <summary>
    /// Overwritten from `TechMgr.Stats.db` on every `__UpdateFieldsBeforeUploading` call.
    /// </summary>
    public bool hasOpenedBackdoor = false;

    #endregion  //PlayerInformation


    #region AutoCapturedData

    public string platform;	// ios, and, editor
    public string country;
    public string language;

    /// <summary>
    /// Filled with a cast of the stats time to `int`, which drops any fractional part.
    /// </summary>
    public int totalAppTimeInSeconds;

    
    #endregion  //AutoCapturedData

    #region ManualCapturedData

    public string firstActivityAt;
    public string lastActivityAt;
    /// <summary>
    /// Day offsets counted from the first active date, where 0 is that first day. Seeding it with 0
    /// means the last-element read in `__UpdateFieldsBeforeUploading` always has an element to
    /// read.
    /// </summary>
    public List<int> activeDayList = new List<int>() { 0 };
    public int numOfDaysInstalled;
    public int numOfDaysActive;

    public int numOfSessions;   // total number of sessions

    public int numOfEvents;     // number of events in events List

	public int numOfTimesDataUploaded;

    /// <summary>
    /// Starts at -1 rather than 0, so an order of 0 can be stored as a real value.
    /// </summary>
    public int tunerSelectedSetOrder = -1;
    public string tunerSelectedDifficultyLevel = string.Empty;

    public int viralSurveyScore = -1;
    public int highestStageOrderPassed = -1;

    /// <summary>
    /// Each project version code is added once, in the order uploads first see it.
    /// </summary>
    public List<string> versionHistory = new List<string>();
    /// <summary>
    /// Entries are `Event` objects that stamp their own time, version and app time when they are
    /// built.
    /// </summary>
    public List<Event> events = new List<Event>();
    public List<Session> sessions = new List<Session>();

    #endregion  //ManualCapturedData

    #region //AdditionalData
    public List<RateUsData> RateUsDataList = new List<RateUsData>();

    public int bucketNumber;

	#endregion //AdditionalData


	#region InnerClasses

	#region Event

	[System.Serializable]
    public class Event
    {
        private Event() { }

        /// <summary>
        /// Copies the given values into this event's own list with `AddRange`; passing a null list
        /// throws `ArgumentNullException`.
        /// </summary>
        public Event( int number, string name, List<Value> values )
        {
            this.index = number;
            this.name = name;

            this.values.AddRange( values );
        }

        public int index;

        public string name; // event name

        /// <summary>
        /// Field initializers run on every construction, before the constructor body. The `"u"`
        /// format gives a sortable UTC string such as `yyyy-MM-dd HH:mm:ssZ`.
        /// </summary>
        public string createdAt = System.DateTime.UtcNow.ToString( "u" );
        public string versionCode = OGKey.ProjectVersionCode;
        /// <summary>
        /// Snapshot of the accumulated app time at the moment the event is created.
        /// </summary>
        public int appTimeInSeconds = TechMgr.Stats.AccumAppTimeInSeconds;

        /// <summary>
        /// A labelled integer attached to an event.
        /// </summary>
        [System.Serializable]
        public class Value
        {
            private Value() { }
            public Value( string label, int value)
            {
                this.label = label;
                this.value = value;
            }
            public string label;
            public int value;
        }
        /// <summary>
        /// Initialized here so the constructor's `AddRange` always has a list to append to.
        /// </summary>
        public List<Value> values = new List<Value>();     // public values in events 
    }

    #endregion //Event

    #region Session

    /// <summary>
    /// Keeps both `DateTime` and string forms of the start and end times; nothing in this class
    /// syncs the two.
    /// </summary>
    [System.Serializable]
    public class Session
    {
        public Session() { }

        public int index;

        public System.DateTime sessionStartsAtDT;
        public System.DateTime sessionEndsAtDT;

        public string sessionStartsAt;
        public string sessionEndsAt;
        public int sessionLengthInSecs;
        public int sessionGapInMinutes;
    }

    #endregion //Session
	#region Assets
	[System.Serializable]
	public class GIFData
	{
		public GIFData() { }

		public string fileName;
		public string url;

		public int RecordingTimeInSecond;
		public int savingTimeInSecond;
		public int uploadTimeInSecond;
		public float fileSizeInMB;
	}
	#endregion //Assets

	#region OtherAdditional

	/// <summary>
	/// One rate-us prompt result: the mode shown and which buttons the player chose.
	/// </summary>
	[System.Serializable]
	public class RateUsData
	{
		public string RateUsMode = string.Empty;		
		public bool IsPositiveButtonClicked;
		public bool IsGoToStore;
	}

	#endregion //OtherAdditional

	#endregion //Inner classes


	#region OTHER FIELDS

    /// <summary>
    /// Copies current identity, platform, locale and activity values into this record. It also
    /// extends the version and active-day histories without adding duplicates.
    /// </summary>
    public void __UpdateFieldsBeforeUploading()
    {
        this.sku = OGKey.Sku;
        this.userGuid = TechMgr.Stats.db.userGuid;
        this.uniqueDeviceID = TechMgr.NativeHelper.GetUniqueDeviceID();
        this.versionCode = OGKey.ProjectVersionCode;
        // The collection name is derived only while it is empty. For example, sku `abc` with
        // version `12` gives `abc12`, and the name stays `abc12` even after the version code
        // changes.
        if (this.mongoDbCollectionName == null || this.mongoDbCollectionName == string.Empty)
        {
            this.mongoDbCollectionName = this.sku + this.versionCode;
        }
        this.hasOpenedBackdoor = TechMgr.Stats.db.hasOpenedBackdoor;

        // Defaults to "Editor"; Android is checked before iOS, and any other platform keeps the
        // default.
        this.platform = "Editor";
        if (OGPlatform.IsAndroid) this.platform = "Android";
        else if (OGPlatform.IsIOS) this.platform = "IOS";

        // Country changes only when geo data and its ISO code are present; otherwise the previous
        // value, possibly null, is kept.
        if (TechMgr.Geoip.m_db != null && TechMgr.Geoip.m_db.country.iso_code != null){
            this.country = TechMgr.Geoip.m_db.country.iso_code;
        }

        this.language = OGPlatform.LanguageName;

        this.totalAppTimeInSeconds = (int)TechMgr.Stats.db.appTimeInSeconds;
        this.numOfDaysInstalled = TechMgr.Stats.db.numOfDaysInstalled;
        this.numOfDaysActive = TechMgr.Stats.db.numOfDaysActive;
        this.firstActivityAt = TechMgr.Stats.db.dateTimeFirstActive.ToString("u");
        this.lastActivityAt = TechMgr.Stats.db.dateTimeLastActive.ToString("u");

        if (!this.versionHistory.Contains(OGKey.ProjectVersionCode)) this.versionHistory.Add(OGKey.ProjectVersionCode);
        // Whole days since first activity, truncated by `.Days`, are appended only when larger
        // than the last entry, so the list stays strictly increasing. For example, with `{0,3}`
        // and five days elapsed, 5 is added, and a second upload that day adds nothing.
        if (activeDayList[this.activeDayList.Count - 1] < (System.DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days)
        {
            this.activeDayList.Add((System.DateTime.UtcNow - TechMgr.Stats.db.dateTimeFirstActive).Days);
        }
    }

    #region //UNUSED FIELDS

    /// <summary>
    /// `NonSerialized` and `XmlIgnore` together keep this out of both formatter and XML output.
    /// </summary>
    [System.NonSerialized]
    [XmlIgnore]
    public int dbSchemaVersion = 1; // debugger friendly

    [System.NonSerialized]
    public List<string> uniqueEventNameLog = new List<string>();

    #endregion // UNUSED FIELDS
    #region //NON-SERIALIZED FIELDS

    /// <summary>
    /// Runtime-only session tracking, initialized to the time this object is constructed.
    /// </summary>
    [System.NonSerialized]
    public System.DateTime currentSessionStartAt = System.DateTime.UtcNow;
    [System.NonSerialized]
    public int currentSessionTimeInSecs = 0;
    [System.NonSerialized]
    public System.DateTime lastAppPausedAt = System.DateTime.UtcNow;

    [System.NonSerialized]
    public bool imNotRobot = false;
	
	#endregion // NON-SERIALIZED FIELDS

	#endregion
}
