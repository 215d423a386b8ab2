using System;
using UnityEngine;
using Xunit;

public class cDrivingTests : cRaceTest
{
	[Fact]
	public void playerThrottlesAndSteersWithRampAndReturn()
	{
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		cPlayerVehicalCtrl player = car.AddComponent<cPlayerVehicalCtrl>();
		player.m_vehical = car;
		player.m_steerUp = 3;
		player.m_steerDown = 4;
		// One frame runs before any axis is set, so the newly added controller gets its Start
		// first; runFrame starts a behaviour only in the frame after it was added.
		cEngine.runFrame(0.02f);

		cEngine.setAxis("Vertical", 1);
		cEngine.setAxis("Horizontal", 1);
		frames(0.2f);
		Assert.True(car.rigidbody.velocity.z > 0);
		// The expected factors fit a ramp of m_steerUp per second toward the axis and m_steerDown
		// per second back. For example, 0.2 s × 3 = 0.6, and 1 − 0.1 s × 4 = 0.6 on the way back.
		Assert.Equal(0.6f, core.getSteeringFactor(), 3);
		frames(0.3f);
		Assert.Equal(1f, core.getSteeringFactor());
		cEngine.setAxis("Horizontal", 0);
		frames(0.1f);
		Assert.Equal(0.6f, core.getSteeringFactor(), 3);
		frames(0.2f);
		Assert.Equal(0f, core.getSteeringFactor());
		cEngine.setAxis("Horizontal", -1);
		frames(0.5f);
		Assert.Equal(-1f, core.getSteeringFactor());
		cEngine.setAxis("Horizontal", 0);
		frames(0.3f);
		Assert.Equal(0f, core.getSteeringFactor());

		// With m_steerUp at zero, the factor is expected to jump to the axis value in a single
		// frame instead of ramping.
		player.m_steerUp = 0;
		cEngine.setAxis("Horizontal", -0.3f);
		cEngine.runFrame(0.02f);
		Assert.Equal(-0.3f, core.getSteeringFactor());
	}

	[Fact]
	public void aiCarsDriveAlongTheTrack()
	{
		startRace();
		// Eight seconds of driving after the 3.1 s wait that these race tests run first.
		frames(3.1f + 8);
		for (int i = 1; i < 3; i++)
		{
			Assert.True(m_manager.getRacerStats(i).numWayPointsPassed > 10);
		}
		Assert.False(logged("was reseted"));
	}

	[Fact]
	public void aiBrakesInSlowAreasAboveTheLimit()
	{
		startRace();
		frames(4.1f);
		GameObject ai = m_manager.getRacerStats(1).vehical;
		ai.transform.position = GameObject.Find("SlowArea").transform.position;
		ai.transform.forward = Vector3.forward;
		ai.rigidbody.velocity = new Vector3(0, 0, 20);
		frames(0.1f);
		Assert.True(ai.GetComponent<cAIVehicalCtrl>().m_isInSlowArea);
		Assert.True(ai.rigidbody.velocity.z < 20);
		// This point is expected to lie outside the slow area, so the flag must clear within two
		// frames.
		ai.transform.position = new Vector3(40, 0, 85);
		frames(0.04f);
		Assert.False(ai.GetComponent<cAIVehicalCtrl>().m_isInSlowArea);
	}

	[Theory]
	[InlineData(1, 19, 21)]
	[InlineData(3, 0.9f, 1.2f)]
	public void stalledAiBacksUpThenRespawnsSoonerWhenFarBehind(int place, float stillThere, float respawned)
	{
		GameObject car = spawnCar();
		// an engine too weak to get the car going: it stalls
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		core.m_enginePower = 1;
		cAIVehicalCtrl ai = car.AddComponent<cAIVehicalCtrl>();
		ai.m_vehical = car;
		ai.m_trackData = new cTrackData(circleTrack(36), 1);
		ai.m_myPlace = place;
		ai.m_playerPlace = 1;
		bool backedUp = false;
		for (int i = 0; i < (int)Math.Round(stillThere / 0.02f); i++)
		{
			cEngine.runFrame(0.02f);
			backedUp |= core.isBackMove();
		}
		// Only the car in first place is expected to reverse before the first check. The car in
		// third place, far behind the player, must respawn within 0.9 to 1.2 s without backing up.
		Assert.Equal(place == 1, backedUp);
		Assert.False(logged("was reseted"));
		frames(respawned - stillThere);
		Assert.True(logged("Vehical 'playerSport01(Clone)' was reseted"));
		// The respawned car is expected 50 m from the origin, compared to whole metres.
		Assert.Equal(50f, car.transform.position.magnitude, 0);
	}
}
