/*
 * Checks race progress bookkeeping: HUD text, lap counting at the finish line, placing, AI power
 * correction, and waypoint loading in cTrackData. The first tests drive a real race. The theory
 * tests build a bare manager with manager(count, direction), set cRacerStats fields directly, and
 * then call onCrossFinishLine, findRacePosition and findLastRacerIndex. The track tests give
 * cTrackData an inline text asset in the shape-file format.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class cRaceProgressTests : cRaceTest
{
	[Fact]
	public void hudFollowsPlaceLapsTimesAndSpeed()
	{
		startRace();
		frames(3.1f);
		moveTo(0);
		driveLap();
		Assert.Equal("1 / 3", hud("UIGame", "Place"));
		Assert.Equal("2 / 3", hud("UIGame", "Lap"));
		Assert.NotNull(GameObject.Find("MesLap0(Clone)"));
		// Right after the lap, the race time keeps running while the lap time reads zero again.
		Assert.StartsWith("00 : 0", hud("UIGame", "RaceTime"));
		Assert.Equal("00 : 00 : 00", hud("UIGame", "LapTime"));

		cEngine.setAxis("Vertical", 1);
		frames(1);
		float speed = m_player.rigidbody.velocity.magnitude;
		Assert.True(speed > 5);
		// The speedometer arrow angle is 360 minus speed × 6.8, so it turns the other way as speed
		// rises.
		Assert.Equal(360 - speed * 6.8f, shown("UIGame").transform.FindChild("SpeedArrow").eulerAngles.z, 1);
		Assert.Equal("00 : 00 : 09", hud("UIGame", "LapTime"));
	}

	[Fact]
	public void standingStillShowsTheResetHintAndGoingBackShowsWrongWay()
	{
		startRace();
		frames(3.1f);
		moveTo(0);
		// The car is moved through waypoints 1 to 40 and then left still. The reset hint appears
		// only after about 2 s.
		for (int i = 1; i <= 40; i++)
		{
			moveTo(i);
		}
		Assert.Null(GameObject.Find("MesResetCar"));
		frames(2.1f);
		Assert.NotNull(GameObject.Find("MesResetCar"));

		// Moving back to 30 does not yet show wrong way, but moving to 20 does after one frame.
		// lastPointPassed stays at 40, so going backwards never lowers progress.
		moveTo(30);
		Assert.Null(GameObject.Find("MesWrongWay(Clone)"));
		moveTo(20);
		cEngine.runFrame(0.02f);
		Assert.NotNull(GameObject.Find("MesWrongWay(Clone)"));
		Assert.Equal(40, m_manager.getRacerStats(0).lastPointPassed);
	}

	[Fact]
	public void aiPowerIsCorrectedByPlaceEveryFiveSeconds()
	{
		startRace();
		frames(3.1f);
		moveTo(0);
		driveLap();
		// After the lap, the 5 s wait lets a correction tick run. Each AI then holds the player's
		// place (1) and its own place as reported by findRacePosition.
		frames(5);
		for (int i = 1; i < 3; i++)
		{
			cAIVehicalCtrl ai = m_manager.getRacerStats(i).vehical.GetComponent<cAIVehicalCtrl>();
			Assert.Equal(1, ai.m_playerPlace);
			Assert.Equal(m_manager.findRacePosition(i), ai.m_myPlace);
			Assert.True(ai.m_myPlace > 1);
		}
	}

	[Theory]
	[InlineData(1, 8, 0, -1)]
	[InlineData(1, 9, 1, -1)]
	[InlineData(-1, 9, 1, 10)]
	public void lapCountsOnlyAboveEightyPercent(int direction, int passed, int lap, int lastPoint)
	{
		// With 10 waypoints, 9 passed is 90% and counts a lap, while 8 is exactly 80% and does
		// not. A counted lap in reverse sets lastPointPassed to the waypoint count (10) instead of
		// -1. In every row the passed counter resets and the crossed flag is set.
		cRaceManager mgr = manager(10, direction);
		cRacerStats stats = mgr.getRacerStats(1);
		stats.numWayPointsPassed = passed;
		mgr.onCrossFinishLine(stats.vehical);
		Assert.Equal(lap, stats.currentLap);
		Assert.Equal(lastPoint, stats.lastPointPassed);
		Assert.Equal(0, stats.numWayPointsPassed);
		Assert.True(stats.crossFinishLineAtLeastOneTime);
	}

	[Theory]
	[InlineData(1, 2, 1, 3)]
	[InlineData(-1, 1, 2, 3)]
	public void positionsGoByLapThenWayPointInTheTrackDirection(int direction, int place0, int place1, int place2)
	{
		// Before anyone crosses the finish, findRacePosition returns 100. With laps {1,1,0} and
		// points {3,5,9}, driving forward puts racer 1 (point 5) ahead of racer 0 (point 3). In
		// reverse the lower point is further along. Racer 2 is a lap behind, so it is last despite
		// point 9.
		cRaceManager mgr = manager(20, direction);
		Assert.Equal(100, mgr.findRacePosition(0));
		mgr.onCrossFinishLine(mgr.getRacerStats(0).vehical);
		int[] laps = { 1, 1, 0 };
		int[] points = { 3, 5, 9 };
		for (int i = 0; i < 3; i++)
		{
			mgr.getRacerStats(i).currentLap = laps[i];
			mgr.getRacerStats(i).lastPointPassed = points[i];
		}
		Assert.Equal(place0, mgr.findRacePosition(0));
		Assert.Equal(place1, mgr.findRacePosition(1));
		Assert.Equal(place2, mgr.findRacePosition(2));
		Assert.Equal(2, mgr.findLastRacerIndex());
	}

	[Fact]
	public void wayPointsComeIntoWorldSpaceAndShiftToTheFinish()
	{
		// The invalid-file message is expected in the log, yet the knots still load and are
		// converted into world coordinates.
		cTrackData track = new cTrackData(new TextAsset("*SHAPE_VERTEXCOUNT 3\n*SHAPE_VERTEX_KNOT 0 10 20 30\n*SHAPE_VERTEX_KNOT 1 0 0 -10\n*SHAPE_VERTEX_KNOT 2 -400 0 -10\n"), 1);
		Assert.True(logged("cTrackData: INVALID DATA FILE!"));
		Assert.Equal("(-1.0, 4.0, -2.0)", track.getWayPoint(0).position.ToString());

		// The knot nearest (39,0,1) is index 2. Shifting the finish there rotates the list so that
		// this point becomes index 0, renumbers the others, and makes getNextWayPoint wrap from
		// the last index back to 0.
		track.finishPointShift = track.getNearestWayPoint(new Vector3(39, 0, 1)).index;
		Assert.Equal(2, track.finishPointShift);
		Assert.Equal("(40.0, 0.0, 0.0)", track.getWayPoint(0).position.ToString());
		Assert.Equal(1, track.getWayPoint(1).index);
		Assert.Same(track.getWayPoint(0), track.getNextWayPoint(2));
	}

	[Fact]
	public void trackFilesReadDotDecimalsInAnyLocaleAndKeepThePointsBeforeAnError()
	{
		// The current culture uses a comma for decimals and a dot for grouping. An x of -1.05
		// therefore shows that "10.5" was read with a dot decimal. Knot index 2 follows index 0,
		// so loading keeps only the single point before it.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		cTrackData track = new cTrackData(new TextAsset("*SHAPE_VERTEXCOUNT 3\n*SHAPE_VERTEX_KNOT 0 10.5 20 30\n*SHAPE_VERTEX_KNOT 2 0 0 0"), 1);
		Assert.Equal(1, track.getNumWayPoints());
		Assert.Equal(-1.05f, track.getWayPoint(0).position.x, 3);
		// Text with no vertex-count line gives no waypoints.
		Assert.Equal(0, new cTrackData(new TextAsset("no count line"), 1).getNumWayPoints());
	}
}
