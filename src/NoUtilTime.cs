/*
 * Converts between a float number of seconds and a split time of hours, minutes, seconds, tenths,
 * hundredths and thousandths.
 */
using UnityEngine;

public class NoUtilTime{	
	public int mHours;
	public int mMinutes;
	public int mSeconds;
	public int mTenths;
	public int mHundredths;
	public int mThousandths;

	public NoUtilTime(int inHours, int inMinutes, int inSeconds, int inTenths, int inHundredths, int inThousandths){
		mHours = inHours;
		mMinutes = inMinutes;
		mSeconds = inSeconds;
		mTenths = inTenths;
		mHundredths = inHundredths;
		mThousandths = inThousandths;
	}

	public static float GetFloat(NoUtilTime inTime){
		float retVal = 0;
		// Example: 1 hour, 2 minutes, 5 seconds and 5 tenths sum to 3600 + 120 + 5 + 0.5 = 3725.5.
		retVal += (inTime.mHours * 3600);
		retVal += (inTime.mMinutes * 60);
		retVal += (inTime.mSeconds);
		retVal += (inTime.mTenths * 0.1f);
		retVal += (inTime.mHundredths * 0.01f);
		retVal += (inTime.mThousandths * 0.001f);
		return retVal;
	}

	public static NoUtilTime GetTime(float inSeconds){
		NoUtilTime retVal = new NoUtilTime(0,0,0,0,0,0);
		// Half a thousandth rounds to the nearest one, so a float just under a value, such as 1.3,
		// is not cut to 1.299.
		inSeconds += 0.0005f;
		// Each unit takes its whole count by truncating division, then that share is subtracted.
		// For 3725.5 this gives 1 hour, leaving 125.5, then 2 minutes, leaving 5.5, then 5 seconds
		// and 5 tenths.
		retVal.mHours = (int)(inSeconds / 3600);
		inSeconds -= (retVal.mHours * 3600);
		retVal.mMinutes = (int)(inSeconds / 60);
		inSeconds -= (retVal.mMinutes * 60);
		retVal.mSeconds = (int)(inSeconds);
		inSeconds -= (retVal.mSeconds);
		retVal.mTenths = (int)(inSeconds / 0.1f);
		inSeconds -= (retVal.mTenths * 0.1f);
		retVal.mHundredths = (int)(inSeconds / 0.01f);
		inSeconds -= (retVal.mHundredths * 0.01f);
		retVal.mThousandths = (int)(inSeconds / 0.001f);
		inSeconds -= (retVal.mHundredths * 0.001f);
		return retVal;
	}

	public static void Log(NoUtilTime inTime){
		// The labels H and T each appear twice: H for hours and hundredths, T for tenths and
		// thousandths.
		NoDebug.Log(
			"H:" + inTime.mHours, 
			"M:" + inTime.mMinutes,
			"S:" + inTime.mSeconds,
			"T:" + inTime.mTenths,
			"H:" + inTime.mHundredths,
		    "T:" + inTime.mThousandths);
	}
}
