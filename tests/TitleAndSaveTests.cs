/*
 * The title scene and the GameSettings.dat save file are checked here. The title test runs the
 * registered scenes at 30 frames a second, covering Ryder's greeting, the idle bounce of the play
 * button, and Play leading through LoadingScene to HubScene with a save written. The save tests
 * round-trip GlobalSettings through SaveToFile and ReadFromFile, build a version-0 record of the
 * private nested GameInfo type by reflection to check its migration, and write a foreign type to
 * check that ReadFromFile refuses it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleAndSaveTests : GameTest
{
	/// <summary>
	/// The save lives under DataPath in a SaveData folder.
	/// </summary>
	string SavePath { get { return Path.Combine(DataPath, "SaveData", "GameSettings.dat"); } }

	[Fact]
	public void TitleGreetsPromptsWhenIdleAndPlayLoadsTheHubThroughTheLoadingScene()
	{
		Scenes.Register();
		Application.LoadLevel("TitleScene");
		Host.Frame(1f / 30f);
		TitleScene title = UnityEngine.Object.FindObjectOfType<TitleScene>();
		Animator ryder = title.m_ryder.GetComponentInChildren<Animator>();
		// No save exists when the title starts, which the game reports with this log line.
		Assert.Contains("No saved game data found.", Host.Logs);

		// Ryder is talking half a second in and has stopped after four more seconds.
		Host.Run(0.5f);
		Assert.True(ryder.GetBool("Talking"));
		Assert.True(title.m_ryderAudioSource.isPlaying);
		Host.Run(4f);
		Assert.False(ryder.GetBool("Talking"));

		// Idle past the first inactive time: the timeout line plays again and the button bounces.
		int bouncingFrames = 0;
		// 330 frames of 1/30 s make 11 s of idling; a frame counts as bouncing when the button's
		// scale exceeds 1.01.
		for (int i = 0; i < 330; i++) {
			Host.Frame(1f / 30f);
			if (title.m_playButton.transform.localScale.x > 1.01f) bouncingFrames++;
		}
		Assert.True(bouncingFrames > 0);
		// bounced again mid-bounce, the button still comes back to its own size
		title.BouncePlayButton();
		Host.Run(0.3f);
		// The second bounce starts 0.3 s into the first; after 1.2 s the scale must be exactly one
		// and not left at the size where the first bounce was cut off.
		title.BouncePlayButton();
		Host.Run(1.2f);
		Assert.Equal(Vector3.one, title.m_playButton.transform.localScale);

		title.m_playButton.GetComponent<Button>().onClick.Invoke();
		// Three seconds let the scenes load in order through LoadingScene to HubScene and the save
		// file be written.
		Host.Run(3f);
		Assert.Equal(new[] { "TitleScene", "LoadingScene", "HubScene" }, Host.LoadedScenes);
		Assert.True(File.Exists(SavePath));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void SaveFileRoundTripsAndVersionZeroIsMigrated()
	{
		// One value of each kind (level state, reward, world, purchase, volume) is saved so the
		// read can be checked field by field.
		GlobalSettings.levelStates[3] = 4;
		GlobalSettings.rewardEarnedState[RescueRewards.SuperSub] = true;
		GlobalSettings.curWorld = WorldNameEnum.BAY;
		GlobalSettings.iapJunglePurchased = true;
		GlobalSettings.volume._ = 0.5f;
		GlobalSettings.SaveToFile();

		// The purchase is cleared before reading, so a true value afterwards can only come from
		// the file.
		GlobalSettings.iapJunglePurchased = false;
		GlobalSettings.Reset();
		GlobalSettings.ReadFromFile();
		Assert.Equal(4, GlobalSettings.levelStates[3]);
		Assert.True(GlobalSettings.rewardEarnedState[RescueRewards.SuperSub]);
		Assert.Equal(WorldNameEnum.BAY, GlobalSettings.curWorld);
		Assert.True(GlobalSettings.iapJunglePurchased);
		Assert.Equal(0.5f, GlobalSettings.volume._);

		// Reset keeps the purchase and reopens the first two Jungle levels.
		GlobalSettings.Reset();
		// Indexes 15 and 16 are the first two Jungle levels the Reset comment refers to.
		Assert.Equal(2, GlobalSettings.levelStates[15]);
		Assert.Equal(2, GlobalSettings.levelStates[16]);

		// A version-0 save has Jungle re-locked and is written again as the current version.
		Type infoType = typeof(GlobalSettings).GetNestedType("GameInfo", BindingFlags.NonPublic);
		object info = Activator.CreateInstance(infoType);
		infoType.GetField("memoryVersion").SetValue(info, 0);
		// Twenty level states all set to 2: after migration 15 to 19 must be 0 while 14 keeps its
		// 2.
		infoType.GetField("levelStates").SetValue(info, Enumerable.Repeat(2, 20).ToArray());
		infoType.GetField("rewardEarnedState").SetValue(info, GlobalSettings.rewardEarnedState);
		infoType.GetField("rewardCongratulatedState").SetValue(info, GlobalSettings.rewardCongratulatedState);
		// This overwrites the save written earlier in the test.
		using (FileStream file = File.Create(SavePath)) new BinaryFormatter().Serialize(file, info);
		GlobalSettings.ReadFromFile();
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, GlobalSettings.levelStates.Skip(15));
		Assert.Equal(2, GlobalSettings.levelStates[14]);
		// After the read the file is written again with memoryVersion 1.
		using (FileStream file = File.OpenRead(SavePath)) {
			Assert.Equal(1, infoType.GetField("memoryVersion").GetValue(new BinaryFormatter().Deserialize(file)));
		}
	}

	[Fact]
	public void SaveReaderRefusesATypeThatIsNotPartOfTheSave()
	{
		// The folder may not exist yet when this test runs first.
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		// A Version object is not part of the save, so ReadFromFile is expected to throw
		// SerializationException rather than accept it.
		using (FileStream file = File.Create(SavePath)) new BinaryFormatter().Serialize(file, new Version(1, 2));
		Assert.Throws<SerializationException>(() => GlobalSettings.ReadFromFile());
	}
}
