/*
 * Unit tests of cVehicalCore on a single car from spawnCar: traction, steering and light switching
 * by speed and by night. Each test sets inputs such as wheel grounding, correction, throttle,
 * steering and velocity, runs one 0.02 s frame with cEngine.runFrame, and reads back velocity,
 * rotation or light state.
 */
using UnityEngine;
using Xunit;

public class cVehicalTests : cRaceTest
{
	// Full power of the prefab's core (3500) on a 20 mass body gives 0.14 speed in one 0.02 s step.
	[Theory]
	[InlineData(0, 1, 1, 0.6f, 0, 0.042f)]
	[InlineData(10, 1, 2, 1, 3, 0.105f)]
	[InlineData(20, 1, 2, 1, 2, 0.07f)]
	[InlineData(27, 1, 2, 1, 1, 0.035f)]
	[InlineData(31, 1, 2, 1, 0, 0)]
	[InlineData(10, -1, 2, 1, 3, -0.21f)]
	[InlineData(0.3f, 0, 2, 1, 0, -0.3f)]
	public void tractionFollowsGroundedWheelsSpeedBandAndDirection(float speed, float throttle, int grounded, float correction, int level, float change)
	{
		// One grounded wheel of two with correction 0.6 gives 0.14 × 0.5 × 0.6 = 0.042. At speed
		// 10 the level is 3, worth 0.105. Each higher speed band drops one level and 0.035, down
		// to no power at 31. Reversing at 10 gives -0.21, and zero throttle at 0.3 cancels the
		// whole 0.3.
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		for (int i = 0; i < 2; i++)
		{
			core.m_drivingWheelsColliders[i].GetComponent<WheelCollider>().isGrounded = i < grounded;
		}
		core.setEngineCorrectionCoeff(correction);
		core.speedUp(throttle);
		car.rigidbody.velocity = new Vector3(0, 0, speed);
		cEngine.runFrame(0.02f);
		Assert.Equal(level, core.getEnginePowerLevel());
		// the resistance takes up to 0.0007 more
		Assert.InRange(car.rigidbody.velocity.z - speed, change - 0.001f, change + 0.0001f);
	}

	[Theory]
	[InlineData(false, 1.5f, 1.5f)]
	[InlineData(true, 0.75f, 0.8f)]
	public void steeringTurnsTheCarAndHumansSplitItWithTorque(bool human, float minYaw, float maxYaw)
	{
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		// AI steering turns the car 1.5 degrees in one frame with no spin. Human steering turns it
		// about half as far and adds a positive y angular velocity.
		core.m_isHumanCtrl = human;
		core.speedUp(0.01f);
		core.steer(1);
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		cEngine.runFrame(0.02f);
		Assert.InRange(car.transform.eulerAngles.y, minYaw, maxYaw);
		Assert.Equal(human, car.rigidbody.angularVelocity.y > 0);
	}

	[Fact]
	public void brakeLightsShowByDayWhenCoastingOrReversing()
	{
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		Transform body = car.transform.FindChild("Body");
		Material glow = body.FindChild("carBody").renderer.materials[5];
		Assert.False(body.FindChild("Spotlight").gameObject.activeSelf);

		// Coasting at 5 lights the back light and sets the glow intensity to 3. Full throttle
		// turns both off, and a backwards velocity lights the back light again.
		car.rigidbody.velocity = new Vector3(0, 0, 5);
		cEngine.runFrame(0.02f);
		Assert.True(body.FindChild("light_back").gameObject.activeSelf);
		Assert.Equal(3f, glow.GetFloat("_Intensity"));
		core.speedUp(1);
		cEngine.runFrame(0.02f);
		Assert.False(body.FindChild("light_back").gameObject.activeSelf);
		Assert.Equal(0f, glow.GetFloat("_Intensity"));
		car.rigidbody.velocity = new Vector3(0, 0, -5);
		cEngine.runFrame(0.02f);
		Assert.True(body.FindChild("light_back").gameObject.activeSelf);
	}

	[Fact]
	public void headAndBrakeLightsStayOnAtNight()
	{
		// Passing true to spawnCar gives a night car. Under full throttle, every body child and
		// the spotlight stay active and the glow keeps intensity 3.
		GameObject car = spawnCar(true);
		car.GetComponent<cVehicalCore>().speedUp(1);
		frames(0.1f);
		Transform body = car.transform.FindChild("Body");
		Assert.True(body.FindChild("Spotlight").gameObject.activeSelf);
		foreach (Transform t in body)
		{
			Assert.True(t.gameObject.activeSelf);
		}
		Assert.Equal(3f, body.FindChild("carBody").renderer.materials[5].GetFloat("_Intensity"));
	}
}
