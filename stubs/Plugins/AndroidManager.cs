// Stand-in for the device and billing bridge plug-in (the Android side of the game). The device's
// region is a settable value; a purchase answers unpaid, through CourseManager's purchase-fail
// callback.
using UnityEngine;

public static class AndroidManager
{
	/// <summary>The device's region, as an ISO 3166 numeric code (410 = Korea).</summary>
	public static uint NationCode = Define.NATION_CODE_KR;

	/// <summary>
	/// Reads the device's region.
	/// </summary>
	public static uint GetCountry()
	{
		Debug.Log("AndroidManager country = " + NationCode);
		return NationCode;
	}

	public static uint GetNationCode()
	{
		return NationCode;
	}

	/// <summary>
	/// Opens the billing service (nothing to open here).
	/// </summary>
	public static void InAppInit()
	{
		Debug.Log("AndroidManager InAppInit: no store on this device");
	}

	/// <summary>
	/// Answers the purchase to the object holding CourseManager: purchaseFailEvent with the
	/// reason.
	/// </summary>
	public static void purchaseItem(string strSKU)
	{
		CourseManager clsCourse = (CourseManager)Object.FindObjectOfType(typeof(CourseManager));
		if (clsCourse == null)
		{
			Debug.Log("AndroidManager purchaseItem " + strSKU + ": no CourseManager to answer");
			return;
		}
		clsCourse.gameObject.SendMessage("purchaseFailEvent", "Billing unavailable: " + strSKU + " not paid");
	}
}
