/*
 * Shared tuning values for camera field of view, base car stats, upgrades, rewards, slow areas and
 * engine sound.
 */
using UnityEngine;

public class cConstants {

    public const float c_minFOV = 90f;
	public const float c_maxFOV = 100f;
	public const float c_speedForMaxFOV = 20f;

    // default params
    public const float c_minSpeed = 15f;
    public const float c_minAccel = 4430f;
    public const float c_minControl = 0.1f;

    // steps for upgrades
    public const float c_speedStep = 5f;
    public const float c_accelStep = 20f;
    public const float c_controlStep = 0.1f;

    // upgrades params
    public const int c_numUpgradesLevels = 3;

    public static string[] c_defaultCars = {"playerSport01"};
	// first - car maxSpeed, 
	public static int[] c_upgradePrice = {500, 1000, 2000};
	/// <summary>
	/// Each of these four-entry upgrade tables has one more value than c_numUpgradesLevels,
	/// starting with 0. The price table has three entries.
	/// </summary>
	public static float[] c_upgradeMaxSpeed = {0, 5, 10, 15};
	public static float[] c_upgradeAcc = {0, 10, 20, 30};
	public static float[] c_upgradeControl = {0, 0.1f, 0.2f, 0.3f};
    public static float[] c_upgradeNitro = { 0, 1f, 2f, 3f };

    // rewardst
    public static int[] c_defaultRewards = {3000, 2000, 1000, 250};
    // general
    public static float c_maxSpeedForSlowArea = 15f;

    public static float c_engineCorrectionFoward = 0.6f; // only for android
	public static float c_engineCorrectionBackward = 1.5f; // only for android

    /// <summary>
    /// The three pitch tables are parallel, six entries each. The last two speed entries are
    /// negative or smaller than the rest.
    /// </summary>
    public static float[] c_pitchMin = { 0.8f, 0.9f, 1.0f, 1.1f, 0.8f, 0.8f };
    public static float[] c_pitchMax = { 1.3f, 1.4f, 1.5f, 1.6f, 1.0f, 1.0f };
    public static float[] c_pitchSpeed = { 0.05f, 0.05f, 0.05f, 0.05f, -0.1f, 0.1f };
}
