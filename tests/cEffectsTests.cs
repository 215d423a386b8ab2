/*
 * Checks the visual and sound effects that follow a car's state. Each test sets a velocity,
 * steering, power or position directly, runs single frames, and reads engine pitch and volume,
 * body roll, wheel angles and height, dust emitters, wall sparks and sound, and cubemap face
 * rendering.
 */
using UnityEngine;
using Xunit;

public class cEffectsTests : cRaceTest
{
	[Fact]
	public void engineSoundFollowsPowerLevelCoastingAndReverse()
	{
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		AudioSource sound = car.GetComponent<cEngineSoundCtrl>().m_engineSound;
		Assert.True(sound.isPlaying);

		core.speedUp(1);
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		cEngine.runFrame(0.02f);
		Assert.Equal(1.1f + 0.001f, sound.pitch, 4);
		Assert.Equal(1f, sound.volume);
		car.rigidbody.velocity = Vector3.zero;
		cEngine.runFrame(0.02f);
		Assert.Equal(0.8f + 0.001f, sound.pitch, 4);
		core.speedUp(0);
		car.rigidbody.velocity = new Vector3(0, 0, 1);
		cEngine.runFrame(0.02f);
		// With power off at 1 m/s, the pitch is expected 0.002 below the powered value at rest.
		Assert.Equal(0.8f + 0.001f - 0.002f, sound.pitch, 4);
		car.rigidbody.velocity = new Vector3(0, 0, -0.6f);
		cEngine.runFrame(0.02f);
		// Reversing at 0.6 m/s is expected to give a volume of 0.6, equal to the reverse speed.
		Assert.Equal(0.8f + 0.002f, sound.pitch, 4);
		Assert.Equal(0.6f, sound.volume, 2);
	}

	[Fact]
	public void bodyRollsAgainstSlideAndSteeringWheelsTurnThenReturn()
	{
		GameObject car = spawnCar();
		cVehicalCore core = car.GetComponent<cVehicalCore>();
		Transform body = car.transform.FindChild("Body");
		Transform wheel = car.GetComponent<cSteeringWheelsRotator>().m_steeringWheels[0];
		core.steer(1);
		for (int i = 0; i < 10; i++)
		{
			car.rigidbody.velocity = new Vector3(5, 0, 0);
			cEngine.runFrame(0.02f);
		}
		// Euler angles wrap, so a roll of −7° reads as 353.
		Assert.Equal(360 - 7f, body.localEulerAngles.z, 2);
		Assert.Equal(90 + 21f, wheel.localEulerAngles.y, 2);

		core.steer(0);
		car.rigidbody.velocity = Vector3.zero;
		cEngine.runFrame(0.02f);
		// After one frame of neutral steering, the roll is expected to ease back by 1° and the
		// wheel by 12°, from 21° to 9°. After 0.2 s more, both rest at zero.
		Assert.Equal(360 - 6f, body.localEulerAngles.z, 2);
		Assert.Equal(90 + 9f, wheel.localEulerAngles.y, 2);
		frames(0.2f);
		Assert.Equal(0f, body.localEulerAngles.z, 2);
		Assert.Equal(90f, wheel.localEulerAngles.y, 2);
	}

	[Fact]
	public void wheelsFollowTheGroundAndSpinWithSpeed()
	{
		GameObject car = spawnCar();
		Transform wheel = car.GetComponent<cWheelsSimulator>().m_wheels[2];
		Assert.Equal(0f, wheel.localPosition.y, 3);
		car.transform.position = new Vector3(0, 0.05f, 0);
		cEngine.runFrame(0.02f);
		// Raised by 0.05, the wheel is expected to drop by the same amount. At a height of 1 it
		// stops at −0.1, and it spins 20° in one 0.02 s frame at 10 m/s.
		Assert.Equal(-0.05f, wheel.localPosition.y, 3);
		car.transform.position = new Vector3(0, 1, 0);
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		cEngine.runFrame(0.02f);
		Assert.Equal(-0.1f, wheel.localPosition.y, 3);
		Assert.Equal(20f, wheel.localEulerAngles.z, 1);
	}

	[Fact]
	public void dustShowsAboveSpeedSeven()
	{
		GameObject car = spawnCar();
		ParticleEmitter[] dust = car.GetComponent<cDustTrailCtrl>().m_trailEmitters;
		Assert.False(dust[0].emit);
		car.rigidbody.velocity = new Vector3(0, 0, 7.5f);
		cEngine.runFrame(0.02f);
		Assert.True(dust[0].emit && dust[1].emit);
		car.rigidbody.velocity = new Vector3(0, 0, 7);
		cEngine.runFrame(0.02f);
		// At exactly 7 m/s the dust is expected off, so only speeds above 7 turn it on.
		Assert.False(dust[0].emit || dust[1].emit);
	}

	[Fact]
	public void hittingTheWallAtSpeedMakesSoundAndSparksThatGoButATouchDoesNot()
	{
		startRace();
		frames(3.1f);
		Vector3 start = m_player.transform.position;
		float wallFront = GameObject.Find("Wall").transform.position.z - 1;
		cEngine.setAxis("Vertical", 1);
		m_player.transform.position = new Vector3(start.x, start.y, wallFront - 0.3f);
		frames(0.3f);
		// A touch from 0.3 m away gets past the wall front, yet it must make no sparks and no
		// sound.
		Assert.True(m_player.transform.position.z > wallFront);
		Assert.Null(GameObject.Find("Sparks(Clone)"));
		Assert.DoesNotContain(m_player.GetComponents<AudioSource>(), s => s.clip != null && s.isPlaying);

		// full throttle from rest 64 m before the wall
		m_player.transform.position = new Vector3(start.x, start.y, wallFront - 64);
		m_player.rigidbody.velocity = Vector3.zero;
		frames(4.4f);
		Assert.Null(GameObject.Find("Sparks(Clone)"));
		Assert.DoesNotContain(m_player.GetComponents<AudioSource>(), s => s.clip != null && s.isPlaying);
		// From rest 64 m away, the car must still be short of the wall after 4.4 s and hit it
		// within the next 0.2 s.
		frames(0.2f);
		Vector3 sparks = GameObject.Find("Sparks(Clone)").transform.position;
		Assert.Equal(start.x, sparks.x, 3);
		Assert.Equal(start.y + 0.5f, sparks.y, 3);
		Assert.InRange(sparks.z, wallFront, wallFront + 0.6f);
		Assert.Contains(m_player.GetComponents<AudioSource>(), s => s.clip != null && s.isPlaying);
		frames(1.8f);
		// The sparks are expected to outlive 1.8 s and be gone by 2 s.
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		frames(0.2f);
		Assert.Null(GameObject.Find("Sparks(Clone)"));
	}

	[Fact]
	public void cubemapRendersAllFacesThenOneAFrame()
	{
		GameObject car = spawnCar();
		RealtimeCubemap cubemap = car.GetComponent<cVehicalBody>().m_carBody.FindChild("carBody").GetComponent<RealtimeCubemap>();
		RenderTexture texture = (RenderTexture)cubemap.renderer.sharedMaterial.GetTexture("_Cube");
		Assert.True(texture.isCubemap);
		// 63 sets all six face bits, a full render. Each later frame adds the one face 1 <<
		// (frameCount % 6); at frame 3, for example, that is 8.
		Assert.Equal(new int[] { 63 }, texture.m_renderedFaces);
		cubemap.Updating = true;
		cubemap.oneFacePerFrame = true;
		cEngine.runFrame(0.02f);
		cEngine.runFrame(0.02f);
		Assert.Equal(new int[] { 63, 1 << (Time.frameCount - 1) % 6, 1 << Time.frameCount % 6 }, texture.m_renderedFaces);

		// Switched off and on again, it renders into a new cubemap with a new camera.
		cubemap.gameObject.SetActive(false);
		cubemap.gameObject.SetActive(true);
		cEngine.runFrame(0.02f);
		// A destroyed Object converts to false, so this checks that the old texture was destroyed.
		Assert.False(texture);
		texture = (RenderTexture)cubemap.renderer.sharedMaterial.GetTexture("_Cube");
		Assert.Equal(new int[] { 63, 1 << Time.frameCount % 6 }, texture.m_renderedFaces);
	}
}
