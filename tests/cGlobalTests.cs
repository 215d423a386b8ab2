/*
 * Boots the game and checks that the logo appears on the second frame and that screen changes go
 * forward and back.
 */
using UnityEngine;
using Xunit;

public class cGlobalTests : cEngineTest
{
	[Fact]
	public void bootLoadsMainSceneThenShowsLogoAndSwitchesScreens()
	{
		// After the first frame the logo is not shown yet; it is expected only after the second.
		cEngine.runFrame(0.02f);
		Assert.Null(shown("UILogo"));
		cEngine.runFrame(0.02f);
		Assert.NotNull(shown("UILogo"));
		Assert.NotNull(GameObject.Find("GlobalState"));

		GameObject select = m_global.changeGUI(m_global.m_uiSelectTrack);
		cEngine.runFrame(0.02f);
		Assert.Null(shown("UILogo"));
		Assert.Same(m_global, select.GetComponent<cSelectTrack>().globalState);

		m_global.changeGUIPrev();
		cEngine.runFrame(0.02f);
		Assert.NotNull(shown("UILogo"));
		Assert.Null(shown("UISelectTrack"));
	}
}
