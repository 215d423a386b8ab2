/*
 * Checks that profile data survives a save to the XML file in the data folder and a load by a new
 * manager. This covers odd names, duplicate names, best places, points, cars, upgrades, a
 * malformed upgrade entry and removing a profile.
 */
using System.IO;
using Xunit;

public class cProfileTests : cEngineTest
{
	private string profilesFile()
	{
		return Path.Combine(m_dataPath, "profiles.xml");
	}

	[Fact]
	public void missingFileIsCreatedWithNoCurrentProfile()
	{
		cProfileManager profiles = new cProfileManager();
		Assert.True(File.Exists(profilesFile()));
		Assert.False(profiles.isOk());
		Assert.Equal(0, profiles.getNumProfiles());
	}

	[Fact]
	public void profilesRoundTripThroughTheFile()
	{
		// A name made of XML special characters checks that they survive escaping and loading.
		string odd = "Ann <&> \"'";
		cProfileManager profiles = new cProfileManager();
		profiles.addProfile(odd);
		profiles.addProfile("Bob");
		// The second Bob is expected to add nothing, so only two names are loaded.
		profiles.addProfile("Bob");
		profiles.setCurrentProfile("Bob");
		cProfile bob = profiles.getCurrentProfile();
		bob.setCash(1234);
		bob.firstTime = 0;
		bob.openLevel(2, 3);
		bob.openLevel(2, 1);
		// Of places 3, 1 and 4 on level 2, the best, 1, is expected to be kept. Together with
		// second place on level 5 this gives 3 + 2 points.
		bob.openLevel(2, 4);
		bob.openLevel(5, 2);
		bob.openCar("playerMuscle02");
		bob.setUpgrades("playerSport01", 1, 2);
		profiles.save();
		// playerSport01 is not written as a car entry, yet it is expected to be open after
		// loading.
		Assert.DoesNotContain("<car>playerSport01", File.ReadAllText(profilesFile()));

		cProfileManager loaded = new cProfileManager();
		string[] names;
		loaded.getAllProfilesNames(out names);
		Assert.Equal(new string[] { odd, "Bob" }, names);
		cProfile p = loaded.getCurrentProfile();
		Assert.Equal("Bob", p.name);
		Assert.Equal(1234, p.getCash());
		Assert.Equal(0, p.firstTime);
		Assert.Equal(1, p.getPlaceOnLevel(2));
		Assert.Equal(100, p.getPlaceOnLevel(3));
		Assert.Equal(3 + 2, p.getNumPoints());
		Assert.True(p.isCarOpen("playerMuscle02"));
		Assert.True(p.isCarOpen("playerSport01"));
		// setUpgrades on slot 1 with value 2 gives 0, 2, 0, 0.
		Assert.Equal(new int[] { 0, 2, 0, 0 }, p.getUpgrades("playerSport01"));

		loaded.setCurrentProfile(odd);
		loaded.save();
		Assert.Equal(odd, new cProfileManager().getCurrentProfile().name);
	}

	[Fact]
	public void malformedUpgradeIsDropped()
	{
		File.WriteAllText(profilesFile(), "<profiles><lastUser>Ann</lastUser><profile><name>Ann</name>"
			+ "<upgrade>playerSport01;1;2</upgrade><upgrade>carB;1;2;3;0</upgrade></profile></profiles>");
		cProfile p = new cProfileManager().getCurrentProfile();
		// An entry with fewer than four values is expected to be dropped, which leaves four zeros;
		// carB's full entry loads.
		Assert.Equal(new int[4], p.getUpgrades("playerSport01"));
		Assert.Equal(new int[] { 1, 2, 3, 0 }, p.getUpgrades("carB"));
	}

	[Fact]
	public void removedProfileIsGoneAndTheFirstBecomesDefault()
	{
		cProfileManager profiles = new cProfileManager();
		profiles.addProfile("Ann");
		profiles.addProfile("Bob");
		profiles.addProfile("Cid");
		profiles.removeProfile("Ann");
		profiles.setDefaultCurrentProfile();
		profiles.save();

		cProfileManager loaded = new cProfileManager();
		string[] names;
		loaded.getAllProfilesNames(out names);
		Assert.Equal(new string[] { "Bob", "Cid" }, names);
		// With Ann removed, the first remaining profile, Bob, becomes the current one.
		Assert.Equal("Bob", loaded.getCurrentProfile().name);
	}
}
