/*
 * Keeps the game's tuning values in one static class: score awards, hint lots, fade timing, audio
 * volumes and mute flags, episode and bonus unlocks, and their prices. The constants are fixed at
 * build time, while the static fields are shared mutable state that any script can read or change
 * at run time.
 */
using UnityEngine;

/// <summary>
/// Class that stores all different constant values
/// </summary>
public static class Settings
{
	#region Properties
	/// <summary>
	/// Compile-time constants are copied into the code that reads them, so changing one means
	/// rebuilding that code.
	/// </summary>
	public const int BoxDestroyScore = 50;
	public const int BaloonDestroyScore = 25;
	public const int TntDestroyScore = 75;
	public const int BatutBounceScore = 10;
	public const int TeleportScore = 20;
	public const int StarScore = 200;
	public const int HintScore = 250;
	public const int StartScore = 1000;
	public const int HintsLot = 10;
	public const int PremiumHintsLot = 20;
	public const float BatutPowerCoef = 2000f;
	public const int BonusSpan = 10;

	/// <summary>
	/// Width over height of a 16:9 screen, 16 / 9 rounded.
	/// </summary>
	public const float Aspect16x9 = 1.777778f;
	public const float Border16x9 = 35;
	#endregion

	#region Fields
	/// <summary>
	/// Unlike the constants above, these fields start at the values shown and can be reassigned
	/// while the game runs.
	/// </summary>
	public static Color FadeColor = Color.black;
	public static float FadeDelay = 0.2f;
	public static float FadeDuration = 0.5f;

	public static bool SfxMute = false;
	public static bool MusicMute = false;

	public static float MusicVolume = 0.5f;
	public static float SfxVolume = 0.65f;
	public static float ScoreDecreaseCoef = 25f;

	public static int BackgroundsCount = 3;
	public static float MagnetPower = 1f;
	public static float WinTime = 3f;

	public static int StarsToNextLevels = 50;
	
	public static int HintsCount = 10; 


	public static bool Episode2 = false;
	public static bool Episode3 = false;
	public static bool DoubleBonus = false;

	public static bool NoAds = false;
	public static bool Premium = false;
	public static bool OpenLevels = false;

	public static int TapPoints = 0;

	public static int TapPriceHints = 100;
	public static int TapPriceEpisode2 = 500;
	public static int TapPriceEpisode3 = 500;
	public static int TapPriceDoubleBonus = 500;
	public static int TapPriceOpenAll = 1500;
	public static int TapPriceFullPack = 5000;
	public static int TapPriceStar = 25;
	#endregion
}
