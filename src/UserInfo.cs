using System.Reflection;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Arguments;
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

/// <summary>
/// A player's profile: gold and cash, level and experience, the items owned and equipped, the help items,
/// the stage progress with its medals, and the records. A new profile is a new player's; the main player's
/// is saved on the device.
/// </summary>
public class UserInfo {
	public ObscuredInt gold;
	public ObscuredInt cash;
	public int level = 1;
	/// <summary>The total experience, as LevelData counts it.</summary>
	public int expValue;

	/// <summary>Each rifle's durability, 0 to 100; -1 for a rifle not owned.</summary>
	public ObscuredInt[] riffleDurability;
	public int[] bulletCount;
	public bool[] scope;
	public bool[] arm;
	public ObscuredInt currentRiffleIndex;
	public ObscuredInt currentBulletIndex;
	public ObscuredInt currentScopeIndex;
	public ObscuredInt currentArmIndex;
	public bool isAutoRepair;

	public ObscuredInt noWindItemCount;
	public ObscuredInt zoomItemCount;

	/// <summary>The next stage to clear.</summary>
	public ObscuredInt currentStageIndex;
	public MedalType[] currentMedalTypes;
	public ObscuredInt[] singleModeBestScore;
	public int multiScore;

	public bool firstMissShot;
	public int firstStagePoint;

	static UserInfo()
	{
		JsonMapper.RegisterExporter<ObscuredInt>((value, writer) => writer.Write((int)value));
		JsonMapper.RegisterImporter<int, ObscuredInt>(value => value);
	}

	/// <summary>
	/// A new player's profile: the free index-0 items, the help items the data gives to start with, and no
	/// medal yet.
	/// </summary>
	public UserInfo()
	{
		GameDataBase data = GameDataBase.GetInstance();
		riffleDurability = new ObscuredInt[data.rifleDatase.Count];
		for (int i = 1; i < riffleDurability.Length; i++) {
			riffleDurability[i] = -1;
		}
		riffleDurability[0] = 100;
		bulletCount = new int[data.bulletDatase.Count];
		scope = new bool[data.scopeDatase.Count];
		scope[0] = true;
		arm = new bool[data.armDatase.Count];
		arm[0] = true;
		noWindItemCount = data.noWindItemInit;
		zoomItemCount = data.zoomItemInit;
		currentMedalTypes = new MedalType[data.stageDatase.Count];
		for (int i = 0; i < currentMedalTypes.Length; i++) {
			currentMedalTypes[i] = MedalType.Size;
		}
		singleModeBestScore = new ObscuredInt[data.singleModeDatase.Count];
	}

	/// <summary>
	/// Takes the saved profile, if there is one.
	/// </summary>
	public void LoadData()
	{
		string saved = Prefs.GetString(PrefsKeys.UserInfo);
		if (string.Empty == saved) {
			return;
		}
		UserInfo savedInfo = JsonMapper.ToObject<UserInfo>(saved);
		foreach (FieldInfo field in typeof(UserInfo).GetFields()) {
			field.SetValue(this, field.GetValue(savedInfo));
		}
	}

	public void SaveData()
	{
		Prefs.SetString(PrefsKeys.UserInfo, JsonMapper.ToJson(this));
	}

	public void SetUserGold(int addGold, string reason)
	{
		gold += addGold;
		Debug.Log("Gold " + addGold + " (" + reason + ")");
		SaveData();
	}

	public void SetUserCash(int addCash, string reason)
	{
		cash += addCash;
		Debug.Log("Cash " + addCash + " (" + reason + ")");
		SaveData();
	}

	public void SetEquipItem(MainMenuTab tab, int index)
	{
		switch (tab) {
		case MainMenuTab.Rifle:
			currentRiffleIndex = index;
			break;
		case MainMenuTab.Bullet:
			currentBulletIndex = index;
			break;
		case MainMenuTab.Sights:
			currentScopeIndex = index;
			break;
		case MainMenuTab.Gear:
			currentArmIndex = index;
			break;
		}
		SaveData();
	}

	/// <summary>
	/// Pays the item's gold price, or its dia price when it is sold for dia, and gives it: a rifle at full
	/// durability, a row's count of bullets or help items.
	/// </summary>
	public void BuyItem(MainMenuTab tab, int index)
	{
		GameDataBase data = GameDataBase.GetInstance();
		ItemData item;
		switch (tab) {
		case MainMenuTab.Rifle:
			item = data.GetRifleData(index);
			riffleDurability[index] = 100;
			break;
		case MainMenuTab.Bullet:
			BulletData bullet = data.GetBulletData(index);
			bulletCount[index] += bullet.count;
			item = bullet;
			break;
		case MainMenuTab.Sights:
			item = data.GetScopeData(index);
			scope[index] = true;
			break;
		case MainMenuTab.Gear:
			item = data.GetArmData(index);
			arm[index] = true;
			break;
		default:
			HelpItemData helpItem = data.GetHelpItemData(index);
			if (HelpItemType.Zoom == EnumUtil<HelpItemType>.Parse(helpItem.prefName)) {
				zoomItemCount += helpItem.count;
			} else {
				noWindItemCount += helpItem.count;
			}
			item = helpItem;
			break;
		}

		if (0 < item.gold) {
			gold -= item.gold;
		} else {
			cash -= item.dia;
		}
		SaveData();
	}

	/// <summary>
	/// Pays the repair price in the currency given and restores the rifle's full durability.
	/// </summary>
	public void rifleRepair(RifleData rifle, BuyType buyType, int price)
	{
		if (BuyType.Gold == buyType) {
			gold -= price;
		} else if (BuyType.Dia == buyType) {
			cash -= price;
		}
		riffleDurability[(int)rifle.index] = 100;
		SaveData();
	}

	/// <summary>
	/// Repairs the equipped rifle when it is worn and the player can pay: in dia when the rifle is repaired
	/// for dia, else in gold. True if it was repaired.
	/// </summary>
	public bool autoRifleRepair()
	{
		RifleData rifle = GetEquipRifleData();
		int durability = riffleDurability[(int)currentRiffleIndex];
		if (-1 == (int)rifle.durability || 100 <= durability) {
			return false;
		}
		BuyType buyType = (0 < rifle.repairDurabilityDia) ? BuyType.Dia : BuyType.Gold;
		int price = (BuyType.Dia == buyType) ? rifle.GetRepairPriceDia(durability) : rifle.GetRepairPriceGold(durability);
		if (price > ((BuyType.Dia == buyType) ? cash : gold)) {
			return false;
		}
		rifleRepair(rifle, buyType, price);
		return true;
	}

	/// <summary>
	/// Adds the experience and goes up every level it reaches. True if the level went up.
	/// </summary>
	public bool SetUserExpIsLevelUp(int addExp)
	{
		GameDataBase data = GameDataBase.GetInstance();
		int beforeLevel = level;
		expValue += addExp;
		while (!data.IsMaxLevel(level) && data.levelDatase[level + 1].exp <= expValue) {
			level++;
		}
		return beforeLevel < level;
	}

	/// <summary>
	/// Adds a multiplayer win's points to the multiplayer score.
	/// </summary>
	public void SetMultiScore(int addScore)
	{
		multiScore += addScore;
	}

	public RifleData GetEquipRifleData()
	{
		return GameDataBase.GetInstance().GetRifleData((int)currentRiffleIndex);
	}

	public ScopeData GetEquipScopeData()
	{
		return GameDataBase.GetInstance().GetScopeData((int)currentScopeIndex);
	}

	public BulletData GetEquipBulletData()
	{
		return GameDataBase.GetInstance().GetBulletData((int)currentBulletIndex);
	}

	/// <summary>
	/// The equipped rifle's reload speed bonus, as a fraction.
	/// </summary>
	public float GetAddReloadSpeed()
	{
		return GetEquipRifleData().reloadSpeed;
	}

	/// <summary>
	/// The bullet's speed bonus from the equipped rifle's and bullet's power, as a fraction.
	/// </summary>
	public float GetAddBulletSpeed()
	{
		return GetEquipRifleData().power + GetEquipBulletData().power;
	}

	/// <summary>
	/// The part of the wind the equipped bullet is spared.
	/// </summary>
	public float GetDecreaseWindPower()
	{
		return GetEquipBulletData().decreaseWind;
	}
}
