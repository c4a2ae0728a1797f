using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LitJson;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// OGDatastore.cs
///
/// This plugin is responsible for saving the serializable model classes.
/// It currently serializes to xml and stores it in the PlayerPrefs object.
/// 
/// Datamodels will be serialized to file on disk ( or editor playerprefs ),  on end of application session ( i.e., on application pause ).
/// 
/// In order to make a class serializable, the class variables must have a default constructor ( zero-arg constructor ).
///
/// For ex: Arrays are not natively supported by serializer,
/// public class SomeClass{
///		public List<int> list;  
/// }
/// 
/// But when deserializing the class, please make sure that class initializes the fields
/// public class SomeClass{
///		public List&lt;int&gt; list = new List&lt;int&gt;(); 
///		// Originally the list will be initialized but for some reasons, Unity 4.6 and especially, iOS,
///		// Unity destroys the list and leaves it as null ( without zero-size array ). Stupid Mono implementation.
///		// Whatever, please initialize lists, dictionary, objects in the class
/// }
/// </summary>
public class OGDatastore : BasePlugin, IOGDatastore 
{
	#region Delegates
	
	/// <summary>
	/// Raised when a stored model exists but cannot be read back. A fresh empty model has already
	/// been put in its place before this is called.
	/// </summary>
	public OGDatastoreDelegate OnFailedToDeserializeDB { get; set; }
	
	#endregion

	#region Private Fields

	private double m_maxDiskAccessTimeInMs;
	private string m_maxDiskAccessModelName;

	#region OGDatastore Count

	// GameDb
	private int GameDbSaveCount;
	private int GameDbLoadCount;
	// AnalyticsAutoDb
	private int AnalyticsAutoDbSaveCount;
	private int AnalyticsAutoDbLoadCount;
	// StatsDb
	private int StatsDbSaveCount;
	private int StatsDbLoadCount;
	#endregion

	/// <summary>
	/// Cache keyed by the short type name. GetModel reads disk only when the name is missing from
	/// here.
	/// </summary>
	private Dictionary<string, object> datamodels = new Dictionary<string, object>();
	private bool isStartSave = false;
	private bool m_maxDiskAccessIsWrite = true;

	/// <summary>
	/// A value of -1 means nothing has been flushed yet this session, so the first save on device
	/// always calls PlayerPrefs.Save.
	/// </summary>
	private int saveDataLastTimeInSeconds = -1;
	private int saveDataIntervalTimeInSeconds = 60;		// Save PlayerPrefs at least every 60 seconds
	private int m_writeToDiskCount = 0;
	private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
	/// <summary>
	/// Keyed by the full type name, while datamodels uses the short name. Each type is queued at
	/// most once until the buffer is flushed.
	/// </summary>
	private Dictionary<string, object> waitToSaveDataModels = new Dictionary<string, object>();
	
	#endregion
	
	#region Protected Constructors
	
	protected OGDatastore () { }
	
	#endregion

	#region Public Properties
	
	public double maxDiskAccessTimeInMs { get { return m_maxDiskAccessTimeInMs; } }

	public string maxDiskAccessModelName { get { return m_maxDiskAccessModelName; } }

	// User started data
	public GameDb GameDb { get; set; }
	
	#endregion

	#region Private Properties

	private string DsDirectory
	{
		// Files in this folder are used only in the editor. On device the models live in
		// PlayerPrefs under the bare type name.
		get { return Application.persistentDataPath + "/Datastores"; }
	}

	private string DsFilepathFormat
	{
		// Just for debugging purposes, you can switch to xml anytime
		get { return OGKey.OGDatastoreSaveAsXml ? DsDirectory + "/{0}.xml" : DsDirectory + "/{0}.json"; }
	}

	#endregion
	
	
	#region Overrides

	/// <summary>
	/// Makes sure that the models are read from the disk.
	/// </summary>
	public override void Init ()
	{
		GameDb = GetModel<GameDb> ();
	}
	
	#endregion
	
	#region Public Methods

	/// <summary>
	/// Returns the cached data model of type T, loading it from disk if it is not cached yet.
	/// </summary>
	public T GetModel<T>() where T : class, new()
	{
		// The short type name is the cache key, the PlayerPrefs key and the file name, so two
		// model types with the same short name would overwrite each other.
		string model_name = typeof(T).Name;
		if (datamodels.ContainsKey(model_name))
		{
			return (T)datamodels[model_name];
		}
		return (T)LoadModelFromDisk<T> ();
	}

	/// <summary>
	/// Loads the data model of type T from disk ( or PlayerPrefs ), or creates a new one if it does not exist.
	/// </summary>
	/// <returns>The model container.</returns>
	private object LoadModelFromDisk<T>() where T : class, new()
	{
		Stopwatch stopwatch = new Stopwatch ();
		if (LogEnabled) {
			stopwatch.Start ();
		}
		string model_name = typeof(T).Name;
		// OGDatastore CountLog
		if (OGKey.EnableOGDatastoreCountLog) {
			try {
				int logCount = 0;
				switch (model_name) {
				case "AnalyticsAutoDB": 
					AnalyticsAutoDbLoadCount++;
					logCount = AnalyticsAutoDbLoadCount;
					break;
				case "GameDb":
					GameDbLoadCount++;
					logCount = GameDbLoadCount;
					break;
				case "OGStatsDb":
					StatsDbLoadCount++;
					logCount = StatsDbLoadCount;
					break;
				}
				UnityEngine.Debug.Log("Load Log: " + model_name + ", Count: " + logCount);
			} catch {}
		}
		string playerPrefsName = model_name;
		string filepath = string.Format (DsFilepathFormat, model_name);
		object modelContainer = null;
		
		// In the editor only the file is checked, and on device only PlayerPrefs, so data saved on
		// one side is never seen by the other.
		if ((OGPlatform.IsEditor && File.Exists (filepath)) || (!OGPlatform.IsEditor && PlayerPrefs.HasKey (playerPrefsName)))
		{
			string xmlString = string.Empty;
			
			try
			{
				// The inner try catches parse errors and the outer one catches read errors. Either
				// way, the finally block swaps in a fresh model and raises
				// OnFailedToDeserializeDB.
				if (!OGPlatform.IsEditor) {
					xmlString = PlayerPrefs.GetString (playerPrefsName);
				} else {
					xmlString = File.ReadAllText (filepath);
				}
				
				try 
				{	
					// Reading old data xml will result in serialization error because of name cases. Delete it
					// after launching the first serializable version.
					if (OGKey.OGDatastoreSaveAsXml) {
						XmlSerializer serializer = new XmlSerializer (typeof(T));
						XmlReader reader = XmlReader.Create (new StringReader (xmlString));
						// XmlSerializer will ignore xml elements that does not exist in the model (i.e., invalid columns)
						modelContainer = serializer.Deserialize (reader);
					} else {
						// Deserialize using LitJson and cast it to T
						modelContainer = JsonMapper.ToObject<T>(xmlString);
					}
				}
				catch(Exception e)
				{
					Debug.LogErrorFormat ("Failed to deserialize DB. Probably db XML contains type that cannot be cast to type in Model.\nCheck if you have changed your data type for your db schema. Error:\n" + e.Message);
					// OnFailedToDeserializeDB callback will be called in finally
				}
			}
			// Catch exception for backwards compatabilty
			catch (Exception e)
			{
				Debug.LogErrorFormat ("Failed to deserialize DB. Cannot decrypt. Error:\n" + e.Message);
			}
			finally
			{
				if (modelContainer == null)
				{
					// Nothing is written to storage here, so the unreadable data stays in place
					// until this model is next saved.
					modelContainer = new T ();	// will be added to prefs when newly created container is saved.
					// Only call this if deserialization failed
					if (OnFailedToDeserializeDB != null) { OnFailedToDeserializeDB(); }
				}
			}
		}
		else
		{
			modelContainer = new T ();				// will be added to prefs when newly created container is saved.
			// Don't serialize if playerprefs doesn't exist
			if (OGKey.IsDevMode) {    // Reduce serialization computation in build
				try 
				{
					XmlSerializer serializer = new XmlSerializer (modelContainer.GetType ());
					StringWriter sw = new StringWriter();
					serializer.Serialize (sw, modelContainer);
				}
				catch (Exception e)
				{
					Debug.LogError ("[OGDatastore] LoadModelFromDisk() :: Unable to serialize model [ " + model_name + " ], error=" + e.Message);
				}
			}
		}

		// A later load of the same type replaces the cached instance, so older references no
		// longer point at the object that gets saved.
		if (modelContainer != null)
		{
			string className = typeof(T).Name;
			if (datamodels.ContainsKey(className)) 
			{
				datamodels[className] = modelContainer;
			}
			else 
			{  
				datamodels.Add (typeof(T).Name, modelContainer);	// Add to the dictionary
			}
		}
		if (LogEnabled) 
		{
			stopwatch.Stop ();
			double _loadDiskTimeInMs = stopwatch.Elapsed.TotalMilliseconds;
			if (_loadDiskTimeInMs > m_maxDiskAccessTimeInMs) {
				m_maxDiskAccessTimeInMs = _loadDiskTimeInMs;
				m_maxDiskAccessModelName = model_name;
				m_maxDiskAccessIsWrite = false;
			}
		}

		return modelContainer;
	}

	private void SaveModelToDisk (object datamodel)
	{
		if (datamodel == null)
		{
			if (LogEnabled) 
			{
				Debug.Log("[OGDatastore] SaveDataModelToDisk() - datamodel is null");
			}
			return;
		}
		Stopwatch stopwatch = new Stopwatch ();
		if (LogEnabled) 
		{
			stopwatch.Start ();
		}
		string model_name = datamodel.GetType ().Name;
		// OGDatastore CountLog
		if (OGKey.EnableOGDatastoreCountLog) {
			try {
				int logCount = 0;
				switch (model_name) {
				case "AnalyticsAutoDB": 
					AnalyticsAutoDbSaveCount++;
					logCount = AnalyticsAutoDbSaveCount;
					break;
				case "GameDb":
					GameDbSaveCount++;
					logCount = GameDbSaveCount;
					break;
				case "OGStatsDb":
					StatsDbSaveCount++;
					logCount = StatsDbSaveCount;
					break;
				}
				UnityEngine.Debug.Log("Save Log: " + model_name + ", Count: " + logCount);
			} catch {}
		}
		if (!Directory.Exists (DsDirectory)) {
			Directory.CreateDirectory (DsDirectory);
		}
		try 
		{
			// For some reasons, serializing directly to PlayerPrefs or Stream will add extra bytes to the serialized XML when deserialized,
			// which will throw error in System.Security.SecurityElement.Escape(). Serialize into string first and then store it to wherever.
			string xmlStr;
			// The format chosen here must match the one used by LoadModelFromDisk, or stored data
			// from the other format will fail to parse and be replaced with a fresh model.
			if (!OGKey.OGDatastoreSaveAsXml) {
				xmlStr = JsonMapper.ToJson (datamodel);  			// Using LitJson to serialize
			} else {
				XmlSerializer xmlSerializer = new XmlSerializer (datamodel.GetType ());
				StringWriter sw = new StringWriter();
				xmlSerializer.Serialize (sw, datamodel);
				xmlStr = sw.ToString ();
			}
			if (!OGPlatform.IsEditor) {
				PlayerPrefs.SetString (model_name, xmlStr);
                // SetString alone keeps the value only in memory. PlayerPrefs.Save flushes to
                // storage on the first save and then at most about once every 60 s, so a crash
                // between flushes loses recent changes. The pause handler is the other flush
                // point.
                if (saveDataLastTimeInSeconds < 0)
                {
                    saveDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
                    PlayerPrefs.Save();
                }
                else if (TechMgr.Stats.AppTimeInSeconds - saveDataLastTimeInSeconds > saveDataIntervalTimeInSeconds)
                {
                    saveDataLastTimeInSeconds = (int)TechMgr.Stats.AppTimeInSeconds;
                    PlayerPrefs.Save();
                }
				if (LogEnabled) {
					UnityEngine.Debug.Log("--- SetString Succed ---  StringLength = " + xmlStr.Length);
				}
			} else {
				// In the editor every save writes the file straight away, with no throttling.
				File.WriteAllText (string.Format (DsFilepathFormat, model_name), xmlStr);
			}
			m_writeToDiskCount++;
		} 
		catch (Exception e) 
		{
			Debug.LogError ("[OGDatastore] SaveModelToDisk() :: Unable to serialize model [ " + model_name + " ], error=" + e.Message);
		}
		// Log disk IO time
		if (LogEnabled) 
		{
			stopwatch.Stop ();
			double _writeDiskTimeInMs = stopwatch.Elapsed.TotalMilliseconds;
			if (_writeDiskTimeInMs > m_maxDiskAccessTimeInMs) {
				m_maxDiskAccessTimeInMs = _writeDiskTimeInMs;
				m_maxDiskAccessModelName = model_name;
				m_maxDiskAccessIsWrite = true;
			}

		}
	}
	/// <summary>
	/// Saves the model to disk.
	/// If waitSecond >= 0, accept multiple save request in a time.
	/// If waitSecond < 0, accept one save request in every frame.
	/// </summary>
	/// <param name="datamodel"></param>
	/// <param name="waitSecond"></param>
	private void SaveModelToDisk (object datamodel, float waitSecond)
	{
		if (datamodel == null)
		{
			if (LogEnabled) 
			{
				Debug.Log("[OGDatastore] SaveDataModelToDisk() - datamodel is null");
			}
			return;
		}
		// Save immediately
		if (waitSecond == 0f) {
			SaveModelToDisk (datamodel);
			return;
		}
		// Save to buffer
		SaveModelToBuffer (datamodel);
		// Waiting for saving
		if (waitSecond < 0f) 
		{
			// A negative delay restarts the two-frame wait on each request, so a burst of requests
			// is written once, two frames after the last one.
			StopCoroutine ("_SaveModelToDiskDelay");				// Prevent overlap
			StartCoroutine ("_SaveModelToDiskDelay", waitSecond);	// Save every frame
		} 
		else if (!isStartSave) 
		{
			StartCoroutine ("_SaveModelToDiskDelay", waitSecond);
		}
	}

	private IEnumerator _SaveModelToDiskDelay (float waitSecond) {
		isStartSave = true;
		if (LogEnabled && OGKey.EnableOGDatastoreCountLog) {
			UnityEngine.Debug.Log("Start waiting to save: " + waitSecond + " second");
		}
		// if waitSecond < 0, These two lines of code execute the model to be saved 2 frames late. 
		// To ensure that data will be written to the buffer, these two lines of code cannot be deleted.
		// Delete the code below can cause some Serializable instance saved to local after the other save action has been executed. 
		if (waitSecond < 0f) {
			yield return waitForEndOfFrame;
			yield return waitForEndOfFrame;
		} else {
			yield return new WaitForSeconds (waitSecond);
		}
		SaveBufferToDisk ();
		isStartSave = false;
	}

	/// <summary>
	/// Adds the data model to the buffer of models waiting to be saved to disk.
	/// </summary>
	/// <param name="datamodel">Datamodel.</param>
	public void SaveModelToBuffer (object datamodel) 
	{
		// If a type is already queued, the new reference is not stored and the queued one is
		// written. This matters only when it is a different instance.
		if (!waitToSaveDataModels.ContainsKey (datamodel.GetType ().ToString ())) {
			if (LogEnabled && OGKey.EnableOGDatastoreCountLog) {
				UnityEngine.Debug.Log ("WaitingSaveArea add: " + datamodel);
			}
			waitToSaveDataModels.Add (datamodel.GetType ().ToString(), datamodel);
		} else {
			if (LogEnabled && OGKey.EnableOGDatastoreCountLog) {
				UnityEngine.Debug.Log ("Already exist model: " + datamodel + " in WaitingSaveArea");
			}
		}
	}

	public void SaveBufferToDisk () {
		// Enumerates the buffer and then clears it. A model added to the buffer during this loop
		// would throw.
		foreach (string model_name in waitToSaveDataModels.Keys) {
			SaveModelToDisk (waitToSaveDataModels[model_name]);
		}
		waitToSaveDataModels.Clear ();
	}

	public void SaveGameDbToDiskIfOk () 
	{
		SaveModelToDisk (GameDb, 0);
	}

	// This method is called for each pause ( end of session ).
	public void SaveAllModelsToDisk ()
	{
		// Each model is written straight away, and on device PlayerPrefs is flushed whatever the
		// 60 s interval, since the app may be killed in the background.
		foreach (string model_name in datamodels.Keys)
		{
			SaveModelToDisk (datamodels[model_name]);
		}
		if (!OGPlatform.IsEditor) {
			PlayerPrefs.Save ();
		}
	}

	public void SaveAllModelsToDisk (float second)
	{
		foreach (string model_name in datamodels.Keys)
		{
			SaveModelToDisk (datamodels[model_name], second);
		}
	}

	public void OverwriteModelToDisk<T>(object newDataModel)
	{
		// Only a type that is already cached can be replaced. If the type is not cached, nothing
		// is stored or saved.
		foreach (string model_name in datamodels.Keys) {
			if (model_name.Equals (typeof(T).Name)) {
				datamodels[model_name] = newDataModel;
				SaveModelToDisk (newDataModel, 0f);		// Save immediately
				break;
			}
		}
	}

    /// <summary>
    /// Saves specified model to disk two frames later.
    /// </summary>
    /// <typeparam name="T"></typeparam>
	public void SaveModelToDisk<T> () 
	{
		// Like the overload with a delay, this does nothing for a type that has not been loaded
		// through GetModel.
		foreach (string model_name in datamodels.Keys) 
		{
			if (model_name.Equals (typeof(T).Name)) 
			{
				SaveModelToDisk (datamodels [model_name], -1f);		// Save two frames later
				break;
			}
		}
	}

    /// <summary>
    /// Saves specified model to disk after the given seconds ( immediately if 0 ).
    /// </summary>
    /// <typeparam name="T"></typeparam>
	public void SaveModelToDisk<T> (float second) 
	{
		foreach (string model_name in datamodels.Keys) {
			if (model_name.Equals (typeof(T).Name)) {
				SaveModelToDisk (datamodels[model_name], second);
				break;
			}
		}
	}
	#endregion


	#region Backdoor Methods

	/// <summary>
	/// Reads the model file from disk as a string.
	/// </summary>
	/// <returns>The model file content.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public string __ReadModelFromDiskAsXmlString<T> () where T : class
	{
		string filepath = string.Format (DsFilepathFormat, typeof(T).Name);
		if (File.Exists (filepath)) 
		{
			return File.ReadAllText (filepath);
		}
		return null;
	}

	public string _ReadAllModelsFromDiskAsXmlString () 
	{
		if (!Directory.Exists (DsDirectory)) 
		{
			return null;
		}
		string[] filepaths = Directory.GetFiles (DsDirectory);

		string allModels = null;
		// On device the models are read from PlayerPrefs for the cached types only. In the editor
		// every file in the folder is read, cached or not.
		if(!OGPlatform.IsEditor){
			foreach (string model_name in datamodels.Keys) {
				allModels += PlayerPrefs.GetString (model_name) + "\n\n\n";
			}
		}else{
			if (filepaths != null) {
				foreach (string filepath in filepaths) {
					if (allModels == null) {
						allModels = File.ReadAllText (filepath);
					} else {
						string xmlString = File.ReadAllText (filepath);
						allModels = allModels + "\n\n\n" + xmlString;
					}
				}
			}
		}
		return allModels;
	}

	public void __DeleteAllModelsFromDisk() 
	{
		if (Directory.Exists (DsDirectory)) {
			Directory.Delete (DsDirectory, true);		// true: recursive to delete all subfolders and files
		}
		datamodels.Clear();
		// PlayerPrefs.DeleteAll also removes keys that do not belong to this datastore.
		PlayerPrefs.DeleteAll ();		// Delete PlayerPrefs after all models are deleted
		// Rebuilds only GameDb. Other models are recreated empty the next time GetModel is called
		// for them.
		Init();	// read all models from disk again, will create new containers
	}

	public void __DeleteModelFromDisk<T>() where T : class 
	{
		if (Directory.Exists (DsDirectory))
		{
			string filepath = string.Format (DsFilepathFormat, typeof(T).Name);
			if (File.Exists (filepath))
			{
				File.Delete (filepath);
			}
		}
		PlayerPrefs.DeleteKey (typeof(T).Name);
		datamodels.Remove (typeof(T).Name);
	}

	public void _PrintModelFromCache<T>()
	{
		foreach (string model_name in datamodels.Keys) 
		{
			if (model_name.Equals (typeof(T).Name)) 
			{
				object datamodel = datamodels [model_name];
				OGTechUtil.ConvertObjectToXmlString<T> (datamodel, model_name, true);	// Print as XML String
				break;
			}
		}
	}

	public void _PrintAllData () 
	{
		Debug.Log ("[OGDatastore] All Data on disk:\n\n" + _ReadAllModelsFromDiskAsXmlString () + "\n\n");
        TechMgr.Backdoor.SetStatus ("Data printed on log. See log.");
	}
    

	public void _DeleteAllData () 
	{
		__DeleteAllModelsFromDisk ();
        TechMgr.Backdoor.SetStatus ("[OGDatastore] All data reset. Please restart app.");
	}

	public void _DeleteAllDataAndInitGameMgr () 
	{
		__DeleteAllModelsFromDisk ();
		Singleton<GameMgr>.Instance.Init ();
        TechMgr.Backdoor.SetStatus ("[OGDatastore] All data reset. Init GameMgr.");
	}
	#endregion
	
	#region Protected Methods
	
	public override void _RegisterBackdoor () 
	{
        TechMgr.Backdoor.AddTitle ("[ OGDatastore ]");
        TechMgr.Backdoor.AddButton ("Enable/Disable Logs", delegate {
            LogEnabled = !LogEnabled;
            TechMgr.Backdoor.SetStatus ("Datastore Log Enabled = " + LogEnabled);
        });
		TechMgr.Backdoor.AddButton ("Save all models to disk", SaveAllModelsToDisk);
		TechMgr.Backdoor.AddButton ("Print all Db", _PrintAllData);
        TechMgr.Backdoor.AddSpacing ();
		TechMgr.Backdoor.AddButton ("Reset all Data", _DeleteAllDataAndInitGameMgr);
	}

	public override void _OnApplicationPause (bool pauseStatus) 
	{
		// When game is pausedm, will save all the models to disk
		if (pauseStatus) 
		{
			SaveAllModelsToDisk();
			if (LogEnabled) {
				// The counter resets only when logging is on, so with logging off it keeps growing
				// across pauses.
				if (m_writeToDiskCount > 50) 
				{	// Noticed too many write to disk (like more than 50 times)
					UnityEngine.Debug.LogFormat (
						"[OGDatastore] Session WriteToDiskCount = [ {0} ] times\n" +
						"(If this number is too large, write to disk might be called too many times.)\n\n" +
						"Longest disk Access: Time=[ {1:0}ms ], Model=[ {2} ], Access=[ {3} ]\n", 
						m_writeToDiskCount, m_maxDiskAccessTimeInMs, m_maxDiskAccessModelName, m_maxDiskAccessIsWrite ? "write" : "read");
				}
				m_writeToDiskCount = 0;
			}
		}
	}
	#endregion
}
