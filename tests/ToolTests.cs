/*
 * Tests the editor and tool scenes by driving them with Play commands and checking both the files
 * they save and what they show. The constructor copies the built Resources folder into a new
 * temporary folder and points UNITY_DATA_PATH at it, so each test writes only to its own copy.
 * Dispose puts the old variable back and deletes the folder. Most tests save, then restart the
 * scene to see the data come back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Xunit;

// The tool scenes. The editors write under Application.dataPath, so it points at a copy of the data.
public class ToolTests : IDisposable
{
	/// <summary>
	/// A new GUID for each instance keeps tests from sharing a folder, since xUnit builds one
	/// instance per test.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read before the constructor overwrites it. If it was unset, Dispose sets it back to null,
	/// which removes it again.
	/// </summary>
	readonly string oldDataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");

	public ToolTests()
	{
		string from = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			// The path relative to Resources is kept, so the copy mirrors the tree, for example
			// Resources/Shop/RoleInfo.txt.
			string to = Path.Combine(data, "Resources", Path.GetRelativePath(from, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", oldDataPath);
		// A recursive delete also removes what the editors wrote, such as NewLevel/Level.txt.
		Directory.Delete(data, true);
	}

	[Fact]
	public void LevelEditorSavesTheLayoutLoadsItBackAndPreviewsIt()
	{
		using (Play play = new Play("LevelEditor"))
		{
			// g is the click prefix for a grid cell by its number, and p is the path of the
			// editor's panel.
			string g = "click LevelEditor/editorUI/Scroll/Grid/", p = "LevelEditor/editorUI/showPanel/";
			play.Do("wait 1", g + "12", "type " + p + "normalLevelNum 1", "click " + p + "normalLevel",
				g + "23", "type " + p + "specialLevelNum 1", "click " + p + "specialLevel", g + "24", "click " + p + "brick0",
				g + "34", "click " + p + "ornament", "click " + p + "ornShow/ZG/0", g + "45", "click " + p + "end",
				g + "24", "click " + p + "right", "click LevelEditor/editorUI/Tools/save");
			// The trimmed text is compared whole, so both the saved pairs and their order are
			// fixed.
			Assert.Equal("[{\"index\":12,\"value\":10001},{\"index\":33,\"value\":20001},{\"index\":34,\"value\":30001},"
				+ "{\"index\":44,\"value\":40071},{\"index\":55,\"value\":99999}]", File.ReadAllText(data + "/NewLevel/Level.txt").Trim());

			play.Restart("LevelEditor");
			Assert.Contains("Grid/55/Tag/Text: 99999", play.Do("wait 1", "texts"));
			play.Do(g + "95", "type " + p + "normalLevelNum 2", "click " + p + "normalLevel");
			// The show output lists each object under PreviewLevel with its position, so positions
			// can be matched as text.
			string shown = play.Do("click LevelEditor/editorUI/Tools/preview", "show PreviewLevel");
			Assert.Contains("PreviewLevel/normalParent/10001 (1.0, 2.0, 0.0)", shown);
			Assert.Contains("PreviewLevel/specialParent/20001 (3.0, 3.0, 0.0)", shown);
			Assert.Contains("PreviewLevel/ornamentParent/40071(Clone) (4.0, 4.0, 0.0)", shown);
			// The preview scrolls over its own layout only: flung right, it stops at level 2's x less 3.
			play.Do("mouse down 900 360", "mouse move 800 360", "mouse move 700 360", "mouse up 700 360", "wait 3");
			Assert.Equal(6f, UnityEngine.GameObject.Find("PreviewLevel/cam").transform.position.x, 2);
			play.Do("click LevelEditor/btnBack", "wait 1");
			Assert.Null(UnityEngine.GameObject.Find("PreviewLevel"));
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void RoleTextEditorSavesTheRolesSkipsARowWithoutIdAndLoadsThemBack()
	{
		using (Play play = new Play("RoleTextEditor"))
		{
			// Same-named clones are addressed by their #n suffix. Rows 7 and 8 are the two added
			// rows, and row 8 gets no id, so save must drop it.
			string row = "RoleTextEditor/Canvas/Scroll/content/row(Clone)#";
			play.Do("wait 1", "type " + row + "1/en Cube Hero", "click RoleTextEditor/Canvas/add", "click RoleTextEditor/Canvas/add",
				"type " + row + "7/id 1004", "type " + row + "7/en Puppy", "type " + row + "8/en Nobody",
				"click " + row + "4/del", "click RoleTextEditor/Canvas/save");
			// This reads what save wrote straight from the copied data folder.
			List<RoleInfo> roles = JsonMapper.ToObject<List<RoleInfo>>(File.ReadAllText(data + "/Resources/Shop/RoleInfo.txt"));
			Assert.Equal(new[] { 1000, 1001, 1002, 1053, 1054, 1004 }, roles.ConvertAll(r => r.id));
			Assert.Equal("Cube Hero", roles[0].en);

			// Read back through Resources, as the shop reads Shop/RoleInfo.
			play.Restart("RoleTextEditor");
			string texts = play.Do("wait 1", "texts");
			Assert.Contains("row(Clone)/en: [Cube Hero]", texts);
			Assert.Contains("row(Clone)/en: [Puppy]", texts);
			Assert.DoesNotContain("Nobody", texts);
			Assert.DoesNotContain("ERROR", play.Log);
		}
	}

	[Fact]
	public void TempLevelsStoresTheClickedLevelAndLoadsTheGame()
	{
		using (Play play = new Play("TempLevels"))
		{
			string texts = play.Do("wait 1", "click TempLevels/PanelLevels/Button(Clone)#2", "wait 6", "texts");
			// NowLevel is static, so the test can read the level the clicked button stored.
			Assert.Equal(2, TempLevels.NowLevel);
			Assert.Contains("GameUIStart/TextLevel: LEVEL 2", texts);
			Assert.DoesNotContain("WelcomePage/Canvas/tap: ", texts);
		}
	}
}
