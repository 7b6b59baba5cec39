/*
 * Checks the player profile on its own: starting items, a save and load round trip, buying,
 * automatic rifle repair, and levelling by experience. Each test builds its own UserInfo and sets
 * the gold, cash and durability it needs.
 */
using Assets.Scripts.UI;
using Xunit;

public class UserInfoTests : GameTest
{
	[Fact]
	public void NewPlayerHasTheFreeItemsAndTheSavedProfileLoadsBack()
	{
		UserInfo user = new UserInfo();
		// Only rifle 0 starts with durability, at 100. The others stay -1 until bought, as rifle 1
		// is below for 1,000 gold.
		Assert.Equal(new[] { 100, -1, -1 }, System.Array.ConvertAll(user.riffleDurability, d => (int)d));
		Assert.Equal(new[] { true, false, false }, user.scope);
		Assert.Equal(2, (int)user.noWindItemCount);
		Assert.Equal(MedalType.Size, user.currentMedalTypes[2]);

		user.gold = 5000;
		user.BuyItem(MainMenuTab.Rifle, 1);
		user.currentMedalTypes[0] = MedalType.GoldMedal;
		user.currentStageIndex = 2;
		user.SaveData();
		UserInfo loaded = new UserInfo();
		loaded.LoadData();
		Assert.Equal(4000, (int)loaded.gold);
		Assert.Equal(100, (int)loaded.riffleDurability[1]);
		Assert.Equal(MedalType.GoldMedal, loaded.currentMedalTypes[0]);
		Assert.Equal(2, (int)loaded.currentStageIndex);
	}

	[Fact]
	public void BuyingPaysGoldOrElseDiaAndGivesTheRowsCount()
	{
		UserInfo user = new UserInfo();
		user.gold = 1000;
		user.cash = 20;
		// Together the four purchases cost 800 gold and 15 cash.
		user.BuyItem(MainMenuTab.Bullet, 1);
		user.BuyItem(MainMenuTab.Bullet, 2);
		user.BuyItem(MainMenuTab.HelpItem, 0);
		user.BuyItem(MainMenuTab.HelpItem, 1);
		Assert.Equal(200, (int)user.gold);
		Assert.Equal(5, (int)user.cash);
		Assert.Equal(new[] { 0, 20, 10 }, user.bulletCount);
		Assert.Equal(5, (int)user.noWindItemCount);
		Assert.Equal(5, (int)user.zoomItemCount);
	}

	[Fact]
	public void AutoRepairPaysForTheMissingDurabilityInTheRiflesCurrencyWhenItCan()
	{
		UserInfo user = new UserInfo();
		Assert.False(user.autoRifleRepair());
		user.riffleDurability[1] = 60;
		user.riffleDurability[2] = 90;
		user.currentRiffleIndex = 1;
		user.gold = 150;
		// Rifle 1 is 40 short of full and costs 200 gold to repair, so 150 gold fails and 250
		// leaves 50. Rifle 2, 10 short, is repaired for 10 cash.
		Assert.False(user.autoRifleRepair());
		user.gold = 250;
		Assert.True(user.autoRifleRepair());
		Assert.Equal(50, (int)user.gold);
		Assert.Equal(100, (int)user.riffleDurability[1]);
		Assert.False(user.autoRifleRepair());

		user.currentRiffleIndex = 2;
		user.cash = 10;
		Assert.True(user.autoRifleRepair());
		Assert.Equal(0, (int)user.cash);
	}

	[Fact]
	public void ExperienceRaisesEveryLevelItReachesUpToTheLast()
	{
		UserInfo user = new UserInfo();
		// 300 experience lifts the level to 3 and 5,000 lifts it to 5, after which more experience
		// raises nothing.
		Assert.False(user.SetUserExpIsLevelUp(50));
		Assert.True(user.SetUserExpIsLevelUp(300));
		Assert.Equal(3, user.level);
		Assert.True(user.SetUserExpIsLevelUp(5000));
		Assert.Equal(5, user.level);
		Assert.False(user.SetUserExpIsLevelUp(100));
	}
}
