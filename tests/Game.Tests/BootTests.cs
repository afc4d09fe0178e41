using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void J1_BootCreatesSaveFilesAndLoadsTheMainScene()
	{
		string strData = GameRun.Fresh();
		HostPlayer.LoadScene(Scenes.LOADING_SCENE);
		HostPlayer.Run(1.0f);
		Assert.Equal(Scenes.LOADING_SCENE, Application.loadedLevelName);
		GameRun.Until(() => Application.loadedLevelName == Scenes.MAIN_SCENE, 5f);

		Assert.True(File.Exists(Path.Combine(strData, "_BobsleighXOptionData.xml")));
		Assert.True(File.Exists(Path.Combine(strData, "_BobsleighXSaveData.xml")));
		Assert.True(File.Exists(Path.Combine(strData, "_BobBasic.dat")));
		Assert.Equal(100, CXMLManager.GetCoin());
	}
}
