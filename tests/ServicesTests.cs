/*
 * Drives the game through Game and Program helpers and checks what the ad, analytics, debug
 * overlay, camera, rotation, inventory, encryption and thread-callback code do, mostly by
 * capturing console output with Output. Some tests change shared globals: the Dev setting,
 * AudioListener.volume, Screen size, UICamera.fallThrough and UIItemSlot.heldItem. They restore
 * these in finally blocks, or reset them straight after use, so later tests start from the usual
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Ads, analytics, the debug overlay, and the components.
/// </summary>
public class ServicesTests
{
	[Fact]
	public void AdColonyVideoPlaysMutedBeforeLevelsAboveFiveOnlyInReleaseBuilds()
	{
		// The development build first: DebugManager reads the build type once, when first used.
		Game.Start();
		Game.Unlock(6);
		Game.Start(false);
		Assert.True(Advertisement.isReady("pictureZone"));
		// In the development build, playing level 6 writes no AdColony output.
		Assert.DoesNotContain("AdColony:", Output(() => Game.PlayLevel(6)));

		bool dev = Game.Settings.Dev;
		float volume = AudioListener.volume;
		// With Dev off, the next start behaves as a release build. The finally block restores Dev,
		// registers the settings again and restores the volume.
		Game.Settings.Dev = false;
		try
		{
			Game.Start(false);
			// Level 5 is not above five, so no video is shown even in a release build.
			Assert.DoesNotContain("AdColony:", Output(() => Game.PlayLevel(5)));
			Game.Start(false);
			string output = Output(() =>
			{
				// The level is reached through the menu buttons, and the loop then waits up to 300
				// frames for the ad to start.
				Game.Press("NGUI_Title_Play_Button");
				Game.Press("NGUI_CandyCane_SelectLevel_Button");
				Game.Press("NGUI_LevelSelect_Play_Button_6");
				for (int i = 0; i < 300 && !AdManager.isAdShowing; i++)
					Program.Frame();
				Assert.True(AdManager.isAdShowing);
				// The listener stays muted through the video: still 0 at VideoLength − 0.5 s, and
				// back to the saved volume by VideoLength + 0.5 s.
				Assert.Equal(0f, AudioListener.volume);
				Game.Wait(AdColony.VideoLength - 0.5f);
				Assert.Equal(0f, AudioListener.volume);
				Game.Wait(1f);
				Assert.Equal(volume, AudioListener.volume);
				Game.Wait(8f);
				// Eight seconds after the video, the level's board must be active.
				Assert.True(Game.Board.IsActive());
			});
			Assert.Contains("AdColony: showing video ad", output);
			Assert.Contains("AdColony: video ad finished", output);
			Assert.Contains("GameAnalytics: design ADVERTISEMENT:AdColony 1", output);
			Game.Start(false);
			// The ad count is kept in state under _adcolonycount and is still there after a
			// restart.
			Assert.Equal(1, StateManager.Get("_adcolonycount"));
		}
		finally
		{
			Game.Settings.Dev = dev;
			Scenes.Register(Game.Settings);
			AudioListener.volume = volume;
		}
	}

	[Fact]
	public void AnalyticsGetsLevelsPlayedAndCompletedLogsAndErrors()
	{
		Game.Start();
		Game.Unlock(10);
		Game.Start(false);
		string output = Output(() =>
		{
			// The first play is reported as attempted with count 1, solving it as completed, and
			// the second play as replayed with count 2.
			Game.PlayLevel(10);
			GameTests.SolveLevelTen();
			Game.Wait(3);
			Game.Start(false);
			Game.PlayLevel(10);
			// Only a Log call with true is forwarded to analytics. Error is forwarded with its
			// source and message joined by a hyphen.
			DebugManager.Log("sent to analytics", true);
			DebugManager.Log("kept local");
			DebugManager.Error("Source", "failure");
			Game.Wait(0.1f);
		});
		Assert.Contains("GameAnalytics: design LEVEL ATTEMPTED:10 1\n", output);
		// The number after COMPLETED may be negative, so the pattern allows a minus sign.
		Assert.Matches("GameAnalytics: design LEVEL COMPLETED:10 -?\\d+\n", output);
		Assert.Contains("GameAnalytics: design LEVEL REPLAYED:10 2\n", output);
		Assert.Contains("GameAnalytics: error Debug sent to analytics\n", output);
		Assert.Contains("GameAnalytics: error Error Source-failure\n", output);
		Assert.DoesNotContain("GameAnalytics: error Debug kept local", output);
		Assert.DoesNotContain("GameAnalytics: error Debug failure", output);
	}

	[Fact]
	public void DebugOverlayShowsTheNewestFiveLogLinesForThirtySeconds()
	{
		Game.Start();
		UnityEngine.UI.Text text = GameObject.Find("DebugCanvas(Clone)").GetComponentInChildren<UnityEngine.UI.Text>();
		Game.Wait(31);
		for (int i = 1; i <= 7; i++)
			DebugManager.Log("line " + i);
		Game.Wait(25);
		Assert.Equal("line 3\nline 4\nline 5\nline 6\nline 7\n", text.text);
		Assert.Contains("DebugCanvas\n  line 3\n  line 4\n  line 5\n  line 6\n  line 7\n", Game.Screen);
		DebugManager.Log("line 8");
		Game.Wait(6);
		Assert.Equal("line 8\n", text.text);
		Game.Wait(25);
		Assert.Equal("", text.text);
	}

	[Fact]
	public void SceneCameraAndBackgroundFollowTheScreenSize()
	{
		// Clearing fallThrough first proves that Game.Start is what points it at the main camera.
		UICamera.fallThrough = null;
		Game.Start();
		Assert.Same(Camera.main.gameObject, UICamera.fallThrough);

		int width = Screen.width, height = Screen.height;
		try
		{
			Screen.width = 1920;
			Screen.height = 1080;
			Game.Wait(0.1f);
			// A 1920×1080 screen is expected to give an orthographic size of 4.3 and a background
			// widget the full screen size.
			Assert.Equal(4.3, Camera.main.orthographicSize, 2);
			UIWidget background = Game.Find<UIWidget>("NGUI_Background");
			Assert.Equal((1920, 1080), (background.width, background.height));

			Screen.width = 1080;
			Screen.height = 1920;
			Camera camera = new GameObject("AspectCamera").AddComponent<Camera>();
			OrthoCameraManager aspect = camera.gameObject.AddComponent<OrthoCameraManager>();
			aspect.m_type = OrthoCameraManager.OrthoCameraType.OCT_ASPECT;
			aspect.m_camera = camera;
			float plain = camera.projectionMatrix.m00;
			Game.Wait(0.5f);
			Assert.Equal(4.59, Camera.main.orthographicSize, 2);
			// An OCT_ASPECT camera on a 1080×1920 screen scales its projection's m00 by 0.9375
			// from its initial value.
			Assert.Equal(plain * 0.9375, camera.projectionMatrix.m00, 4);

			// Turned and back: the stretch is the same, not applied twice.
			Screen.width = 1920;
			Screen.height = 1080;
			Game.Wait(0.1f);
			Screen.width = 1080;
			Screen.height = 1920;
			Game.Wait(0.1f);
			Assert.Equal(plain * 0.9375, camera.projectionMatrix.m00, 4);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	[Fact]
	public void NGUIRotateStepTurnsOneStepPerDuration()
	{
		Game.Start();
		NGUIRotateStep rotate = new GameObject("Spinner").AddComponent<NGUIRotateStep>();
		// 30° every 0.5 s. The angle is whole steps times 30: at 0.4 s it is 0°. A single 1.2 s
		// frame brings elapsed time to 1.6 s, which is three steps, so 90°. At 1.8 s it is still
		// 90°, and at 2.0 s it is four steps, so 120°.
		rotate.step = new Vector3(0f, 0f, 30f);
		rotate.duration = 0.5f;
		Game.Wait(0.4f);
		Assert.Equal(0.0, rotate.transform.eulerAngles.z, 2);
		Player.Frame(1.2f);
		Assert.Equal(90.0, rotate.transform.eulerAngles.z, 2);
		Game.Wait(0.2f);
		Assert.Equal(90.0, rotate.transform.eulerAngles.z, 2);
		Game.Wait(0.2f);
		Assert.Equal(120.0, rotate.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void InventoryExamplesEquipShowAndReplaceItems()
	{
		Game.Start();
		new GameObject("Items").AddComponent<InvDatabase>().items.AddRange(new[] {
			new InvBaseItem { id = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 5 },
			new InvBaseItem { id = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 3, maxItemLevel = 5 } });

		GameObject hero = new GameObject("Hero");
		// Id 99 has no item in the database and is skipped. After the wait, EquipItems has removed
		// itself, leaving the InvEquipment it filled.
		hero.AddComponent<EquipItems>().itemIDs = new[] { 99, 1, 2 };
		Game.Wait(0.1f);
		Assert.Null(hero.GetComponent<EquipItems>());
		InvEquipment equipment = hero.GetComponent<InvEquipment>();
		InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
		Assert.Equal("Sword", sword.baseItem.name);
		// The item level is drawn within the base item's minItemLevel to maxItemLevel range.
		Assert.InRange(sword.itemLevel, 3, 5);
		Assert.Equal("Shield", equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);

		GameObject slot_go = new GameObject("WeaponSlot");
		UILabel label = Scenes.Child(slot_go, "Label").AddComponent<UILabel>();
		UIEquipmentSlot slot = slot_go.AddComponent<UIEquipmentSlot>();
		slot.equipment = equipment;
		slot.slot = InvBaseItem.Slot.Weapon;
		slot.label = label;
		Game.Wait(0.1f);
		Assert.Equal(sword.name, label.text);
		UIItemSlot.heldItem = new InvGameItem(3, new InvBaseItem { id = 3, name = "Axe", slot = InvBaseItem.Slot.Weapon });
		// Pressing the slot while holding the axe swaps the items: the sword becomes the held
		// item, and the label shows the axe's name.
		Game.Press("WeaponSlot");
		InvGameItem held = UIItemSlot.heldItem;
		UIItemSlot.heldItem = null;
		Assert.Same(sword, held);
		Assert.Equal("Sturdy Axe", label.text);

		GameObject chest = new GameObject("Chest");
		chest.AddComponent<EquipRandomItem>().equipment = chest.AddComponent<InvEquipment>();
		HashSet<string> seen = new HashSet<string>();
		HashSet<InvGameItem.Quality> qualities = new HashSet<InvGameItem.Quality>();
		for (int i = 0; i < 200; i++)
		{
			// Each press of the chest must produce an empty result. Over 200 presses, both base
			// items and 12 distinct qualities must turn up.
			Assert.Equal("", Program.Press("Chest"));
			foreach (InvBaseItem.Slot each in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield })
			{
				InvGameItem item = chest.GetComponent<InvEquipment>().GetItem(each);
				if (item != null)
				{
					seen.Add(item.baseItem.name);
					qualities.Add(item.quality);
				}
			}
		}
		Assert.Equal(2, seen.Count);
		Assert.Equal(12, qualities.Count);
	}

	[Fact]
	public void EncryptedStringsRoundTripOnlyWithTheirKey()
	{
		byte[] key = EncryptionManager.CreateKey("player one");
		string secret = EncryptionManager.EncryptString("candy drop", key);
		// Encrypting the same text twice gives different results, yet each decrypts with its key.
		// The overloads without a key round-trip with each other.
		Assert.NotEqual(secret, EncryptionManager.EncryptString("candy drop", key));
		Assert.Equal("candy drop", EncryptionManager.DecryptString(secret, key));
		Assert.Equal("candy drop", EncryptionManager.DecryptString(EncryptionManager.EncryptString("candy drop")));

		string wrong = null;
		try
		{
			// A wrong key may either throw CryptographicException or return other text; both
			// outcomes pass.
			wrong = EncryptionManager.DecryptString(secret, EncryptionManager.CreateKey("player two"));
		}
		catch (CryptographicException)
		{
		}
		Assert.NotEqual("candy drop", wrong);
		// An empty string encrypts to null.
		Assert.Null(EncryptionManager.EncryptString(""));
	}

	[Fact]
	public void ThreadManagerRunsQueuedAndDelayedCallbacksOnTheFrameLoop()
	{
		Game.Start();
		List<string> ran = new List<string>();
		int main = Thread.CurrentThread.ManagedThreadId, delayed_on = 0;
		ThreadManager.InvokeCallback(() => ran.Add("first"));
		// A throwing callback is reported to analytics as Critical and does not stop the callback
		// queued after it.
		ThreadManager.InvokeCallback(() => throw new InvalidOperationException("broken callback"));
		ThreadManager.InvokeCallback(() => ran.Add("second"));
		ThreadManager.DelayCallback(1000, () => { ran.Add("delayed"); delayed_on = Thread.CurrentThread.ManagedThreadId; });
		// Queued callbacks do not run at once; they run on the next frame.
		Assert.Empty(ran);

		string output = Output(() => Game.Wait(0.1f));
		Assert.Equal(new[] { "first", "second" }, ran);
		Assert.Contains("GameAnalytics: error Critical ThreadManager-Update-", output);

		// The delayed callback must still run after a full collection.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Thread.Sleep(1200);
		Assert.Equal(2, ran.Count);   // due, but only the frame loop runs it
		for (int i = 0; i < 100 && ran.Count < 3; i++)
		{
			Thread.Sleep(50);
			Game.Wait(0.1f);
		}
		Assert.Equal(new[] { "first", "second", "delayed" }, ran);
		// The delayed callback runs on the test's own thread, through the frame loop, not on a
		// timer thread.
		Assert.Equal(main, delayed_on);
	}

	/// <summary>Runs _action with standard output captured, and returns the output.</summary>
	static string Output(Action _action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			_action();
		}
		finally
		{
			// Restoring Console.Out in finally keeps later output uncaptured even if the action
			// throws.
			Console.SetOut(console);
		}
		// Removing carriage returns lets assertions use \n on any platform.
		return output.ToString().Replace("\r", "");
	}
}
