/*
 * Finds the user's country through a GeoIP web service and keeps the result in a GeoipDb model
 * held by the datastore. Init loads the cached GeoipDb and calls DetectCountry, which always
 * answers through its callback. When the tech flags are off, the callback gets false, empty codes
 * and null names. When remote analytics is off or the user is outside the sample, it gets false
 * with the cached values. A stored success is returned without any request. Otherwise a coroutine
 * makes the request, and GeoipDb.SaveToDisk parses the JSON reply and asks the datastore to save
 * the model.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using SimpleJSON;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Runtime;
using System.Collections.Generic;

#pragma warning disable 1998
public class GeoipData {
	public class Names {
		public string ja = string.Empty;
		public string es = string.Empty;
		public string zh_CN = string.Empty;
		public string en = string.Empty;
		public string de = string.Empty;
		public string fr = string.Empty;
		public string pt_BR = string.Empty;
		public string ru = string.Empty;
	}
}

/// <summary>
/// Saved by OGDatastore, so the nested objects are created by initializers and are not null after a
/// load.
/// </summary>
public class GeoipDb {
    public bool isDetectSuccess = false;
    public CountryData country = new CountryData ();
			
	public class CountryData {
		public string iso_code = string.Empty;
		public string geoname_id = string.Empty;
		public GeoipData.Names names = new GeoipData.Names ();
	}

	// This function will fill the GeoIP object.
	public void SaveToDisk (JSONNode body) 
	{
		if (body == null) 
		{
			isDetectSuccess = false;
		} 
		else 
		{
			string isoCode = body["country"]["iso_code"];
			// A reply with no iso_code counts as a failure but leaves the stored country fields as
			// they were.
			if (string.IsNullOrEmpty (isoCode)) 
			{
				isDetectSuccess = false;
			}
			else
			{
				country.iso_code = body["country"]["iso_code"];
				country.geoname_id = body["country"]["geoname_id"];

				country.names.ja = body["country"]["names"]["ja"];
				country.names.es = body["country"]["names"]["es"];
				// The service's keys use hyphens ("zh-CN", "pt-BR"), which C# field names cannot,
				// so they map to underscore fields.
				country.names.zh_CN = body["country"]["names"]["zh-CN"];
				country.names.en = body["country"]["names"]["en"];
				country.names.de = body["country"]["names"]["de"];
				country.names.fr = body["country"]["names"]["fr"];
				country.names.pt_BR = body["country"]["names"]["pt-BR"];
				country.names.ru = body["country"]["names"]["ru"];

				isDetectSuccess = true;
			}
		}
		// Runs on failure too. The save goes through SaveModelToDisk<T>(), which writes two frames
		// later and only if GeoipDb is in the datastore cache, as GetModel in Init makes sure.
		TechMgr.Datastore.SaveModelToDisk<GeoipDb>();
	}
}

public class OGGeoip : BasePlugin, IOGGeoip 
{
	public GeoipDb m_db;
	
	public override void Init()
	{
		m_db = TechMgr.Datastore.GetModel<GeoipDb>();
		// This callback only logs; callers needing the country call DetectCountry themselves.
		DetectCountry((isDetectSuccess, iso_code, geoname_id, names) => {
			if (isDetectSuccess && LogEnabled) {
				Debug.Log("Country Code " + iso_code);
			}
		});
	}

	public void DetectCountry(OnCountryDetect onCountryDetect)
	{
		// If OGStatsControllerEnableSampling is false || OGAnalyticsEnable is false, will not track GeoIP
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) 
		{
			if (LogEnabled) { UnityEngine.Debug.Log("[OGGeoip] DetectCountry :: EnableAllTech or EnableOGGeoip false"); }
			// Names are null only in this branch; the other branches pass the cached names object.
			onCountryDetect(false, string.Empty, string.Empty, null);
			return;
		} 
		else if ((TechMgr.Remote.Config.OGAnalyticsEnableSampling && !TechMgr.Stats.db.isUserInSampleRange) || !TechMgr.Remote.Config.OGAnalyticsEnable)
		{
			if (LogEnabled) { UnityEngine.Debug.Log("[OGGeoip] DetectCountry :: isUserInSampleRange or OGAnalyticsEnable false"); }
			// The flag is false, but the cached country is still passed so callers can use an
			// earlier result.
			onCountryDetect(false, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
			return;
		}
		// Once a success has been stored, no further request is made.
		if (!m_db.isDetectSuccess) 
		{
			// Starting by name lets the callback be passed as the coroutine's single argument.
			StartCoroutine ("DetectCountryCoroutine", onCountryDetect);
		}
		else
		{
			onCountryDetect(true, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
		}
	}

	private IEnumerator DetectCountryCoroutine (OnCountryDetect onCountryDetect) {
		var headers = new Dictionary<string, string>();
		// Basic authentication: the ASCII bytes of "userID:licenseKey", Base64-encoded.
		headers.Add("Authorization", "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(OGKey.OGGeoipUserID + ":" + OGKey.OGGeoipLicenseKey)));
		WWW www = new WWW(OGKey.OGGeoipUrl,null,headers);
		yield return www;

		if (!string.IsNullOrEmpty (www.error)) 
		{
			if (LogEnabled) 
			{
				Debug.LogWarning ("[OGGeoip] :: DetectCountry - www.error = \n\n" + www.error + "\n");
			}
			onCountryDetect(false, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
			yield break;
		} 
		// Parse or fill errors are caught so the callback below still runs.
		try {
			m_db.SaveToDisk (SimpleJSON.JSONNode.Parse (www.text));
		} catch (Exception e) {
			if (LogEnabled) {
				Debug.LogWarning ("Exception caught: " + e);
			}
		}
		// If parsing threw, isDetectSuccess stays false, since this coroutine only starts when no
		// success was stored.
		onCountryDetect (m_db.isDetectSuccess, m_db.country.iso_code, m_db.country.geoname_id, m_db.country.names);
	}

	public override void _RegisterBackdoor () 
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) {
			return;
		}
		TechMgr.Backdoor.AddTitle ("[ OGGeoip ]");
		TechMgr.Backdoor.AddButton ("Enable/Disable Logs", delegate {
			LogEnabled = !LogEnabled;
			TechMgr.Backdoor.SetStatus ("Geoip LogEnabled = " + LogEnabled);
		});
		TechMgr.Backdoor.AddButton ("Print GeoipDb", delegate {
			if (!OGKey.EnableAllTech || !OGKey.EnableOGGeoip) {
				UnityEngine.Debug.Log("[OGGeoip] DetectCountry :: EnableAllTech or EnableOGGeoip false");
				return;
			}
			TechMgr.Backdoor.SetStatus ("Print GeoipDb");
			UnityEngine.Debug.Log ("[OGGeoip] :: Print GeoipDb \n\n ==  isDetectSuccess " + m_db.isDetectSuccess + "\n ==  iso_code " + m_db.country.iso_code +
				"\n ==  geoname_id " + m_db.country.geoname_id + "\n ==  names.ja " + m_db.country.names.ja + "\n ==  names.es " + m_db.country.names.es +
				"\n ==  names.zh_CN " + m_db.country.names.zh_CN + "\n ==  names.en " + m_db.country.names.en + "\n ==  names.de " + m_db.country.names.de +
				"\n ==  names.fr " + m_db.country.names.fr + "\n ==  names.pt_BR " + m_db.country.names.pt_BR + "\n ==  names.ru " + m_db.country.names.ru + "\n\n");
		});
		TechMgr.Backdoor.AddButton ("Detect Country", delegate {
			TechMgr.Backdoor.SetStatus ("Detect ...");
			DetectCountry((isDetectSuccess, iso_code, geoname_id, names) => {
				TechMgr.Backdoor.SetStatus("Detect Done");
				UnityEngine.Debug.Log ("[OGGeoip] :: DetectCountry isDetectSuccess " + isDetectSuccess + "\n\n ==  iso_code " + iso_code +
					"\n ==  geoname_id " + geoname_id + "\n ==  names.en " + names.en + "\n\n");
			});
		});
	}
}
#pragma warning restore 1998
