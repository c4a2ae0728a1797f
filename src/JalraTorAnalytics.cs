using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class JalraTorAnalytics : BasePlugin, IOGGameAnalytics
{
	public override void Init()
	{
		// The event methods are empty, so these calls have no effect; PostDataToServerIfOk has the same gate.
		if (!OGKey.EnableAllTech || !OGKey.EnableJalraTorAnalytics)
		{
			return;
		}
	}

	/// <summary>
	/// Brings the saved AnalyticsAutoDB record up to date and, when the remote config allows it
	/// (analytics on, and the user in the sample when sampling is on), posts it to the server.
	/// </summary>
	public void PostDataToServerIfOk()
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableJalraTorAnalytics)
		{
			return;
		}
		AnalyticsAutoDB db = TechMgr.Datastore.GetModel<AnalyticsAutoDB>();
		db.__UpdateFieldsBeforeUploading();
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
		if (!TechMgr.Remote.Config.OGAnalyticsEnable || (TechMgr.Remote.Config.OGAnalyticsEnableSampling && !TechMgr.Stats.db.isUserInSampleRange))
		{
			if (LogEnabled) { Debug.Log("[JalraTorAnalytics] PostDataToServerIfOk :: OGAnalyticsEnable false or user not in sample"); }
			return;
		}
		StartCoroutine(PostDataCoroutine(db));
	}

	private IEnumerator PostDataCoroutine(AnalyticsAutoDB db)
	{
		// JsonUtility leaves out the [NonSerialized] fields, as the upload should.
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		headers.Add("api_key", OGKey.OGServerApiKey);
		WWW www = new WWW(OGKey.OGServerApiPath + "/analytics", Encoding.UTF8.GetBytes(JsonUtility.ToJson(db)), headers);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("[JalraTorAnalytics] PostDataToServerIfOk :: www.error = " + www.error);
			yield break;
		}
		db.numOfTimesDataUploaded++;
		TechMgr.Datastore.SaveModelToDisk<AnalyticsAutoDB>();
		if (LogEnabled) { Debug.Log("[JalraTorAnalytics] Analytics data uploaded: " + www.text); }
	}

	public void NewProgressionEvent_Start()
	{
		
	}

	public void NewProgressionEvent_Complete(int score)
	{

	}

	public void NewProgressionEvent_Start(int levelNumber)
	{

	}

	public void NewProgressionEvent_Complete(int levelNumber, int score)
	{

	}

	public void NewErrorEvent_Debug(string msg)
	{

	}
}
