using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named stats saved in PlayerPrefs; asking twice for a name gives the same stat object.
/// </summary>
public class NoStats
{
	static NoStats sInstance;

	Dictionary<string, NoStatInt> mIntStats = new Dictionary<string, NoStatInt>();
	Dictionary<string, NoStatBool> mBoolStats = new Dictionary<string, NoStatBool>();

	public static NoStats Instance()
	{
		if (sInstance == null)
		{
			sInstance = new NoStats();
		}
		return sInstance;
	}

	public NoStatInt GetIntStat(string inName)
	{
		NoStatInt stat;
		if (!mIntStats.TryGetValue(inName, out stat))
		{
			stat = new NoStatInt(inName);
			mIntStats[inName] = stat;
		}
		return stat;
	}

	/// <summary>
	/// Unset bools read false, except music and ads, which a new install has on.
	/// </summary>
	public NoStatBool GetBoolStat(string inName)
	{
		NoStatBool stat;
		if (!mBoolStats.TryGetValue(inName, out stat))
		{
			stat = new NoStatBool(inName, inName == "IsMusic" || inName == "IsAds");
			mBoolStats[inName] = stat;
		}
		return stat;
	}
}

/// <summary>
/// An int stat; SetStat(v, true) also writes PlayerPrefs to disk.
/// </summary>
public class NoStatInt
{
	string mName;

	public NoStatInt(string inName)
	{
		mName = inName;
	}

	public int value
	{
		get { return PlayerPrefs.GetInt(mName, 0); }
	}

	public void SetStat(int inValue, bool inIsSave = false)
	{
		PlayerPrefs.SetInt(mName, inValue);
		if (inIsSave)
		{
			PlayerPrefs.Save();
		}
	}
}

/// <summary>
/// A bool stat kept in PlayerPrefs as 0 or 1.
/// </summary>
public class NoStatBool
{
	string mName;
	bool mDefault;

	public NoStatBool(string inName, bool inDefault)
	{
		mName = inName;
		mDefault = inDefault;
	}

	public bool value
	{
		get { return PlayerPrefs.GetInt(mName, mDefault ? 1 : 0) == 1; }
	}

	public void SetStat(bool inValue, bool inIsSave = false)
	{
		PlayerPrefs.SetInt(mName, inValue ? 1 : 0);
		if (inIsSave)
		{
			PlayerPrefs.Save();
		}
	}
}
