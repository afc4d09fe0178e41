// Stand-in for the Google Play billing plug-in. No store here: consuming a product only logs it.
using UnityEngine;

public static class GoogleIAB
{
	public static void consumeProduct(string strProductId)
	{
		Debug.Log("GoogleIAB consumeProduct " + strProductId);
	}
}
