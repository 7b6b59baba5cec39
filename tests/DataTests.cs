/*
 * Checks the tables GameDataBase fills in LoadData, which the GameTest base constructor runs
 * before each test. Checks lookups by store id, play mode and banner type, and the level maths.
 * Checks the two string tables and their fallbacks. Checks two lobby components run through
 * EngineLoop. The expected numbers come from the loaded data files.
 */
using UnityEngine;
using Xunit;

public class GameDataBaseTests : GameTest
{
	[Fact]
	public void LoadDataFillsEveryTableWithScaledValues()
	{
		GameDataBase data = GameDataBase.GetInstance();
		// There are three stage rows. Index 1 carries windMin 1.5 and limitTime 30, so values are
		// read per row rather than shared.
		Assert.Equal(3, data.stageDatase.Count);
		Assert.Equal(1.5f, data.stageDatase[1].windMin);
		Assert.Equal(30, (int)data.stageDatase[1].limitTime);
		Assert.Equal("Stage_1", data.singleMiniDatase.stagePrefName);
		Assert.Equal(60, (int)data.singleModeDatase[0].limitTime);
		// These fields are compared as float to 4 decimal places, because they are cast from
		// another stored type.
		Assert.Equal(0.1f, (float)data.GetRifleData(1).power, 4);
		Assert.Equal(0.2f, (float)data.GetRifleData(1).reloadSpeed, 4);
		Assert.Equal(4f, data.GetScopeData(1).zoom, 4);
		Assert.Equal(0.2f, (float)data.GetBulletData(1).decreaseWind, 4);
		Assert.Equal(0.1f, data.GetArmData(1).winBonus, 4);
		Assert.Equal("DiableWind", (string)data.GetHelpItemData(0).prefName);
		Assert.Equal(1100, data.shopDatase[0].totalValue);
		// Row 3 is loaded but flagged not to be shown.
		Assert.False(data.shopDatase[3].isShow);
		Assert.Equal(2, data.noWindItemInit);
		Assert.Equal("market://details?id=com.example.sniper", data.marketUrl);
	}

	[Fact]
	public void LevelsAnswerFromTheirCumulativeExperience()
	{
		GameDataBase data = GameDataBase.GetInstance();
		// Level 5 is the maximum and level 4 is not.
		Assert.True(data.IsMaxLevel(5));
		Assert.False(data.IsMaxLevel(4));
		// DisplayExp turns cumulative experience into experience within the level. 150 at level 2
		// gives 50, so level 2 starts at 100 cumulative.
		Assert.Equal(50f, data.DisplayExp(2, 150));
		// DisplayNextExp gives the span of a level: 200 for level 2 and 400 for the maximum level
		// 5.
		Assert.Equal(200f, data.DisplayNextExp(2));
		Assert.Equal(400f, data.DisplayNextExp(5));
	}

	[Fact]
	public void RowsAreFoundByStoreIdModeAndBannerType()
	{
		GameDataBase data = GameDataBase.GetInstance();
		Assert.Equal(2, (int)data.GetShopDataByItemID("cash_50").index);
		// An unknown store id gives null, not an exception. The same holds for packages.
		Assert.Null(data.GetShopDataByItemID("no_such_item"));
		Assert.Equal(1, (int)data.GetPackageDataByItemID("package_pro").index);
		Assert.Null(data.GetPackageDataByItemID("no_such_item"));
		MenuLimitedData menu = data.GetMenuLimitedData(GamePlayMode.Multi_1);
		Assert.Equal(3, menu.level);
		Assert.Equal("Multiplayer is open.", menu.message);
		// Single_Stage has no menu-limit row, and DDiDiDDong has no cross banner row, so both
		// lookups give null.
		Assert.Null(data.GetMenuLimitedData(GamePlayMode.Single_Stage));
		Assert.Equal("ARCHERY BIG MATCH", data.GetCrossMainBannerData(CrossMainBannerType.Archery).titleName_1);
		Assert.Null(data.GetCrossMainBannerData(CrossMainBannerType.DDiDiDDong));
	}

	[Fact]
	public void InitializeEmptiesTheTablesSoThatLoadDataCanRunAgain()
	{
		GameDataBase data = GameDataBase.GetInstance();
		// Initialize empties every list and nulls the single mini row. This lets LoadData run
		// again without duplicating rows.
		data.Initialize();
		Assert.Empty(data.rifleDatase);
		Assert.Empty(data.crossMainBannerDatas);
		Assert.Null(data.singleMiniDatase);

		// The system language picks the language query of the cross promotion URL.
		Application.systemLanguage = SystemLanguage.Korean;
		data.LoadData();
		Assert.Equal(3, data.rifleDatase.Count);
		Assert.Equal(4, data.crossMainBannerDatas.Count);
		Assert.Equal("https://example.com/cross?lang=ko&screen=col", data.crossPromotionURL);
	}
}

public class StringTableTests : GameTest
{
	[Fact]
	public void TablesGiveTheChosenLanguageAndFallBackToEnglish()
	{
		// StringDatabase reads its language from GameManager.defalutLanguage when it is
		// initialized.
		GameManager.Instance.defalutLanguage = LanguageType.Korean;
		StringDatabase.Initialize();
		Assert.Equal("알림", StringDatabase.GetString("UI_DialogTitleMessage"));
		// A key with no Korean text falls back to the English text.
		Assert.Equal("Exit", StringDatabase.GetString("UI_DialogTitleExit"));

		// LocalStringDatabase takes its language as an argument instead.
		LocalStringDatabase.Initialize(LanguageType.Korean);
		Assert.Equal("불러오는 중...", LocalStringDatabase.GetString("UI_Loading"));
		Assert.Equal("Touch to start", LocalStringDatabase.GetString("UI_TouchToStart"));
	}

	[Fact]
	public void EscapedLineBreaksBreakAndUnknownKeysShowAPlaceholderOrTheKey()
	{
		LocalStringDatabase.Initialize(LanguageType.English);
		// Escaped line breaks in the tables come back as real line breaks.
		Assert.Equal("Not enough gold.\nGo to the shop?", StringDatabase.GetString("UI_NotEnoughGoldDesc"));
		Assert.Equal("Welcome,\nsniper!", LocalStringDatabase.GetStringOrOrgString("UI_Welcome"));
		// GetString gives a placeholder for an unknown key, while GetStringOrOrgString gives the
		// key itself.
		Assert.Equal("[STRING]", StringDatabase.GetString("NO_SUCH_KEY"));
		Assert.Equal("NO_SUCH_KEY", StringDatabase.GetStringOrOrgString("NO_SUCH_KEY"));
		Assert.Equal("[STRING]", LocalStringDatabase.GetString("NO_SUCH_KEY"));
		Assert.Equal("NO_SUCH_KEY", LocalStringDatabase.GetStringOrOrgString("NO_SUCH_KEY"));
	}
}

public class LobbyPartsTests : GameTest
{
	/// <summary>
	/// Receives the message named in StartCounter and counts how often it arrives.
	/// </summary>
	class EndListener : MonoBehaviour
	{
		public int ends;

		void OnCountEnd() { ends++; }
	}

	[Fact]
	public void BannerShowsAnotherBannerEachTimeWithTheLabelsItsTypeAsksForAndOpensItsStore()
	{
		CrossMainBannerController banner = new GameObject("Banner").AddComponent<CrossMainBannerController>();
		bool twoLines = false, oneLine = false;
		string before = null;
		// Each of the six rounds runs the random coroutine for one frame. The icon's sprite-name
		// suffix is the banner type, parsed back to look up its row.
		for (int i = 0; i < 6; i++)
		{
			banner.StartCoroutine(banner.UpdateCrossMainBannerRandom());
			EngineLoop.Frame();
			string type = banner.icon.spriteName.Replace("cross_banner_icon_", "");
			CrossMainBannerData shown = GameDataBase.GetInstance().GetCrossMainBannerData(Assets.Scripts.Util.EnumUtil<CrossMainBannerType>.Parse(type));
			// Each round must show a different type from the round before.
			Assert.NotEqual(before, type);
			before = type;
			if ("SlingShot" == type)
			{
				twoLines = true;
				Assert.True(banner.titleLabel_1.gameObject.activeSelf && banner.titleLabel_2.gameObject.activeSelf);
				Assert.Equal("CHAMPIONSHIP", banner.titleLabel_2.text);
			}
			else
			{
				oneLine = true;
				Assert.False(banner.titleLabel_1.gameObject.activeSelf);
				Assert.Equal(shown.titleName_1, banner.titleLabel_3.text);
			}
			// A click opens the row's Google market URL, which the engine prints.
			Assert.Contains("OpenURL: " + shown.market_google_url, Printed(banner.OnClickBanner));
		}
		Assert.True(twoLines && oneLine);
	}

	[Fact]
	public void CountLabelCountsDownOverThePlayTimeThenTellsTheListener()
	{
		EndListener listener = new GameObject("Listener").AddComponent<EndListener>();
		DecreaseCountLabel counter = new GameObject("Count").AddComponent<DecreaseCountLabel>();
		UILabel label = counter.GetComponent<UILabel>();

		counter.StartCoroutine(counter.StartCounter(1000, 1f, listener.gameObject, "OnCountEnd"));
		// The start value shows at once, with a thousands separator.
		Assert.Equal("1,000", label.text);
		EngineLoop.Run(0.5f);
		// The separator is stripped before parsing. Half of the 1 s has passed, so about 500 is
		// expected, with room for frame steps.
		int halfway = int.Parse(label.text.Replace(",", ""));
		Assert.InRange(halfway, 450, 550);
		Assert.Equal(0, listener.ends);
		EngineLoop.Run(0.6f);
		// By 1.1 s the label reads 0 and the listener was called exactly once.
		Assert.Equal("0", label.text);
		Assert.Equal(1, listener.ends);
	}
}
