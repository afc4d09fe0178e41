/*
 * Holds the game's shared constants and lookup tables: sound and music ids handed to
 * CSoundManager, store product ids, UI texts, and per-sled and per-course tables read by index.
 * The static helpers forward to Unity's Debug logging, switch a whole object tree on or off, and
 * turn times, speeds and angles into display strings. Nothing here keeps state between calls, and
 * the per-course tables all hold 15 entries in the same order, index 0 being the first course.
 */
using UnityEngine;

/// <summary>
/// The game's constants, tables and small helpers: logging, activating an object tree and the
/// texts the UI shows for times, speeds and angles.
/// </summary>
public static class Define
{
	// Design size of the sprite UI (SpriteCamera scales from it). The height is the 480 of the UI
	// elements' frame: UICourse scrolls texts by 55 * SpriteCamera's Y scale and panels by 55 of that frame.
	public const int SCREEN_WIDTH	= 640;
	public const int SCREEN_HEIGHT	= 480;

	public const uint NATION_CODE_KR	= 410;		// ISO 3166 numeric code of Korea

	/// <summary>
	/// A float, so a division by it stays in floating point, unlike the int NUMBER_HUNDRED below.
	/// </summary>
	public const float NUMBER_100		= 100.0f;
	public const int NUMBER_HUNDRED		= 100;
	public const int NUMBER_THOUSAND	= 1000;
	public const char CHAR_DOT			= '.';

	// Course piece kinds (0 is a curve).
	public const byte COURSEKIND_STRAIGHT	= 1;
	public const byte COURSEKIND_ROT360		= 2;
	public const byte COURSEKIND_MOVEMENT	= 3;

	// Sound ids for CSoundManager.
	public const int SOUND_NONE				= 0;
	public const int SOUND_BUTTON			= 1;
	/// <summary>
	/// EffectControl loops this with PlayLoopSound while a skate is on the track above its
	/// run-sound speed, and stops it with StopLoopSound otherwise.
	/// </summary>
	public const int SOUND_BOBRUN			= 2;
	public const int SOUND_BOBROTATE		= 3;
	public const int SOUND_BOBBREAK			= 4;
	public const int SOUND_STARTFOOT		= 5;
	public const int SOUND_CHECKLAP			= 6;
	/// <summary>
	/// CoinControl plays this each time a coin is taken, not only for stars.
	/// </summary>
	public const int SOUND_GAINSTAR			= 7;
	public const int SOUND_CONTINUEZONE		= 8;
	public const int SOUND_COURSESUCCESS	= 9;
	public const int SOUND_COURSEFAIL		= 10;
	public const int SOUND_TIME				= 11;
	public const int SOUND_TIME2			= 12;

	// Music ids for CSoundManager.
	public const int BGM_LOBY	= 0;
	public const int BGM_PLAY	= 1;

	// Product ids of the packages in the store.
	public const string SKU_PACKAGEA	= "package_a";
	public const string SKU_PACKAGEB	= "package_b";
	public const string SKU_PACKAGEC	= "package_c";
	public const string SKU_PACKAGED	= "package_d";
	public const string SKU_PACKAGEE	= "package_e";
	public const string SKU_PACKAGEF	= "package_f";

	// UI texts.
	public const string STRING_ON				= "On";
	public const string STRING_OFF				= "Off";
	public const string STRING_OK				= "OK";
	public const string STRING_CANCLE			= "Cancel";
	public const string STRING_BUTTON			= "Buttons";
	public const string STRING_ANGLE1			= "Tilt 1";
	public const string STRING_ANGLE2			= "Tilt 2";
	public const string STRING_ANGLE3			= "Tilt 3";
	public const string STRING_CAMERAREAL		= "Real camera";
	public const string STRING_CAMERAFOLLOW		= "Follow camera";
	public const string STRING_VIBRATION		= "Vibration on";
	public const string STRING_NONEVIBRATION	= "Vibration off";
	public const string STRING_GYROEXPLAIN		= "Tilt the phone left or right to steer.";
	public const string STRING_EXITQUESTION		= "Do you want to quit the game?";
	public const string STRING_RANKEXP1			= "Register your record";
	public const string STRING_RANKEXP2			= "Enter your name (up to 10 letters).";

	public const string STRING_SERVERCONNECT		= "Connecting to the server...";
	public const string STRING_SERVERRESPONSE		= "Waiting for the server...";
	public const string STRING_SERVERCONNECTOK		= "Connected to the server.";
	public const string STRING_SERVERCONNECTFAIL	= "Could not connect to the server.";
	public const string STRING_SERVERLOGIN			= "Logging in...";
	public const string STRING_SERVERBASICDATA		= "Loading records...";

	/// <summary>
	/// Each sled text ends in a space, so a word joined after it needs no space of its own.
	/// </summary>
	public const string STRING_REDBOB		= "the Red ";
	public const string STRING_BLUEBOB		= "the Blue ";
	public const string STRING_ORANGEBOB	= "the Orange ";
	public const string STRING_PURPLEOB		= "the Purple ";
	public const string STRING_WHITE		= "the White ";

	public const string STRING_PACKAGEA		= "Package A";
	public const string STRING_PACKAGEB		= "Package B";
	public const string STRING_PACKAGEC		= "Package C";
	public const string STRING_PACKAGED		= "Package D";
	public const string STRING_PACKAGEE		= "Package E";
	public const string STRING_PACKAGEF		= "Package F";

	/// <summary>
	/// These start with a space or a word that continues a sentence, so they read right only after
	/// a name or amount is put in front.
	/// </summary>
	public const string STRING_BUYPACKAGE		= " has been bought.";
	public const string STRING_BUYBOBOK			= "bob has been bought.";
	public const string STRING_BUYMEMBERSHIP	= " pass has been bought.";
	public const string STRING_BUYTICKET		= " tickets have been bought.";
	public const string STRING_BUYPOINTFAIL		= "The purchase failed.";
	public const string STRING_BUYPOINTCANCEL	= "The purchase was cancelled.";
	public const string STRING_BUYPOINTLESS		= "You do not have enough coins.";
	public const string STRING_ALREADYITEM		= "You already have this item.";
	public const string STRING_UPGRADEPOINTLESS	= "You do not have enough coins for this upgrade.";
	public const string STRING_NOMOREUPGRADE	= "This upgrade is at its highest level.";
	public const string STRING_NEXTCOURSE		= "Finish the previous course to open this one.";

	public const string STRING_GHOSTSELECTING	= "Choosing your opponent...";
	public const string STRING_GHOSTSELECTED	= "bob is your opponent.";
	public const string STRING_GHOSTWIN			= "Choose a ghost to race. Beat it to win coins.";
	public const string STRING_CHOICEGHOSTLESS	= "You do not have enough coins for this ghost.";
	/// <summary>
	/// Ends in "+" and STRING_COINS begins with a space, so joining them around an amount, e.g.
	/// 100, reads "You beat the ghost! +100 coins".
	/// </summary>
	public const string STRING_RACINGWIN		= "You beat the ghost! +";
	public const string STRING_COINS			= " coins";

	public const string STRING_TEXTNOTICE0	= "Finish a course to open the next one.";
	public const string STRING_TEXTNOTICE1	= "Collect stars and coins on the course.";
	public const string STRING_TEXTNOTICE2	= "Upgrade your bob to go faster.";
	public const string STRING_TEXTNOTICE3	= "Each race uses one ticket; a ticket comes back every 8 minutes.";
	public const string STRING_TEXTNOTICE4	= "A course pass lets you race that course without tickets.";

	// Texts of the in-race tips (tip 2 has three pages).
	public const string TIPDATA01_01	= "Tap the foot button quickly to push off.";
	public const string TIPDATA02_01	= "A curve is ahead.";
	public const string TIPDATA02_02	= "Steer toward the inside of the curve.";
	public const string TIPDATA02_03	= "Do not steer too hard, or the bob will turn over.";
	public const string TIPDATA03_01	= "A steep drop is ahead. Brake to keep control.";
	public const string TIPDATA04_01	= "Keep the bob on the line of the track.";

	// Coin price of each sled kind (0 red is the starting sled).
	public static readonly int[] BOBPRICE_COIN	= { 0, 3000, 6000, 10000, 20000 };

	// Stats of each sled kind, 0..100: speed, steering, weight.
	public static readonly int[] BobValue_Red		= { 40, 40, 40 };
	/// <summary>
	/// Each stat only grows from Red to White, e.g. speed 40, 50, 60, 70, 85, in the same order as
	/// the prices in BOBPRICE_COIN.
	/// </summary>
	public static readonly int[] BobValue_Blue		= { 50, 50, 45 };
	public static readonly int[] BobValue_Yellow	= { 60, 55, 50 };
	public static readonly int[] BobValue_Purple	= { 70, 65, 60 };
	public static readonly int[] BobValue_White		= { 85, 75, 70 };

	// Price of the next upgrade level, by current level (0..4); multiplied by sled kind + 1.
	public static readonly int[] Upgrade_price	= { 100, 200, 400, 800, 1600 };

	// Coins paid for a win against each ghost kind.
	public static readonly int[] GHOSTWIN_COIN	= { 50, 100, 100, 500, 1000 };

	// Coins added for a local best by world rank: ranks 1..10, then 11-20, 21-30, 31-40, 41+.
	public static readonly int[] Rank_Point	= { 1000, 800, 600, 500, 400, 300, 250, 200, 150, 100, 80, 60, 40, 20 };

	// Per course (15).
	public static readonly int[] FREEPASS_COIN	= { 300, 500, 800, 1000, 1200, 1500, 2000, 2500, 3000, 3500, 4000, 5000, 6000, 7000, 8000 };
	/// <summary>
	/// Rises from 50000 for course 1 to 100000 for course 15.
	/// </summary>
	public static readonly int[] Standard_Record	= { 50000, 55000, 58000, 60000, 63000, 66000, 70000, 73000, 76000, 80000, 84000, 88000, 92000, 96000, 100000 };
	/// <summary>
	/// BobInfo_Point below shows these same numbers as text, e.g. 20 here and "20 coins" there;
	/// nothing derives one from the other, so a change here has to be made there too.
	/// </summary>
	public static readonly int[] Finish_Point	= { 20, 25, 30, 35, 40, 50, 60, 70, 80, 90, 100, 120, 140, 160, 200 };
	/// <summary>
	/// The BobInfo tables are display text for the course info, each with one entry per course in
	/// course order.
	/// </summary>
	public static readonly string[] BobInfo_Name	= {
		"Course 1", "Course 2", "Course 3", "Course 4", "Course 5",
		"Course 6", "Course 7", "Course 8", "Course 9", "Course 10",
		"Course 11", "Course 12", "Course 13", "Course 14", "Course 15" };
	public static readonly string[] BobInfo_Length	= {
		"1,200 m", "1,250 m", "1,300 m", "1,320 m", "1,350 m",
		"1,400 m", "1,420 m", "1,450 m", "1,480 m", "1,500 m",
		"1,530 m", "1,560 m", "1,600 m", "1,630 m", "1,650 m" };
	public static readonly string[] BobInfo_Grade	= {
		"Beginner", "Beginner", "Easy", "Easy", "Easy",
		"Normal", "Normal", "Normal", "Hard", "Hard",
		"Hard", "Expert", "Expert", "Expert", "Master" };
	public static readonly string[] BobInfo_Point	= {
		"20 coins", "25 coins", "30 coins", "35 coins", "40 coins",
		"50 coins", "60 coins", "70 coins", "80 coins", "90 coins",
		"100 coins", "120 coins", "140 coins", "160 coins", "200 coins" };
	public static readonly string[] BobInfo_Caution	= {
		"Learn to push off and steer.", "Gentle curves.", "Watch the first jump.", "Brake before the sharp curve.", "Long fast straights.",
		"A 360 loop: keep your speed.", "Moving track pieces.", "Steep drops.", "Tight curves one after another.", "Two jumps in a row.",
		"A long loop.", "Narrow track.", "Fast and steep.", "Many moving pieces.", "Everything at once." };

	/// <summary>
	/// Log and Log2 both forward to Debug.Log in the same way.
	/// </summary>
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void Log2(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Sets the object and every object under it active or inactive.
	/// </summary>
	public static void SetActiveRecursively(GameObject obj, bool isActive)
	{
		// obj must not be null: SetActive on a null reference throws before any child is reached.
		obj.SetActive(isActive);

		Transform trsParent = obj.transform;
		for (int i = 0; i < trsParent.childCount; i++)
		{
			// Depth first: a child's whole subtree is set before the next sibling, so recursion
			// goes as deep as the tree.
			SetActiveRecursively(trsParent.GetChild(i).gameObject, isActive);
		}
	}

	public static bool IsActive(GameObject obj)
	{
		// activeSelf is the object's own flag, so an object switched on under an inactive parent
		// still gives true.
		return obj.activeSelf;
	}

	/// <summary>
	/// Seconds as "mm:ss.fff" (isMilli) or "mm:ss.ff", e.g. 83.45 gives "01:23.450" or "01:23.45".
	/// </summary>
	public static string ParseTimeToString(float fSeconds, bool isMilli)
	{
		// Rounds to whole milliseconds first: 83.45f is stored just under 83.45, and truncating
		// would give 83449 ms; rounding gives 83450, so minutes 1, seconds 23 and fraction 450.
		int nMilli = (int)System.Math.Round(fSeconds * 1000.0);
		// Minutes are not capped: 3600 s gives 60, and from 100 minutes the "00" format shows
		// three digits.
		int nMinute = nMilli / 60000;
		// The modulo keeps seconds in 0..59 because whole minutes are already counted above; 83450
		// ms gives 83 % 60 = 23.
		int nSecond = (nMilli / 1000) % 60;
		int nFraction = nMilli % 1000;

		if (isMilli)
		{
			return nMinute.ToString("00") + ":" + nSecond.ToString("00") + "." + nFraction.ToString("000");
		}
		// The short form drops the last millisecond digit rather than rounding it: 459 ms shows as
		// ".45".
		return nMinute.ToString("00") + ":" + nSecond.ToString("00") + "." + (nFraction / 10).ToString("00");
	}

	public static string ParseSpeedToString(float fSpeed)
	{
		// Always two decimals, e.g. 7.5 gives "7.50"; the decimal separator follows the current
		// culture.
		return fSpeed.ToString("0.00");
	}

	public static string ParseAngleToString(float fAngle)
	{
		// Pads the whole part to two digits, e.g. 5.5 gives "05.50" and -3.2 gives "-03.20".
		return fAngle.ToString("00.00");
	}
}
