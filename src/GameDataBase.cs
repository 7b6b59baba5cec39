/*
 * Holds the game's fixed tables, read from the JSON text asset Data/data and kept in one lazily
 * created instance. LoadData parses the file and hands it to StringDatabase before anything else,
 * so localized titles can be resolved later in the load. It then copies the init block into the
 * ad, URL and tuning fields and fills one integer-keyed dictionary per table, which the getters
 * below read. Initialize empties every table and must run before a second LoadData, because
 * Dictionary.Add throws on a key that is already present.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

public class GameDataBase {
	/// <summary>
	/// Backing field for GetInstance; it stays null until the first call.
	/// </summary>
	private static GameDataBase _instance;

	/// <summary>
	/// Raw integers copied from the init block by LoadData; they stay 0 until LoadData runs.
	/// </summary>
	public int timePerRewardVideo;
	public int rewardVideoPrice;
	public int interstitialAdGameCount;
	public int noWindItemInit;
	public int zoomItemInit;

	/// <summary>
	/// Each table is keyed by its row's index field, except levelDatase (keyed by level),
	/// menuLimitedDatase (keyed by the row's play mode as an int) and crossMainBannerDatas (keyed
	/// by banner type). Rows go in through Add, so a repeated key throws during LoadData.
	/// </summary>
	public Dictionary<int, StageData> stageDatase = new Dictionary<int, StageData>();
	public Dictionary<int, SingleModeData> singleModeDatase = new Dictionary<int, SingleModeData>();
	public Dictionary<int, RifleData> rifleDatase = new Dictionary<int, RifleData>();
	public Dictionary<int, ScopeData> scopeDatase = new Dictionary<int, ScopeData>();
	public Dictionary<int, BulletData> bulletDatase = new Dictionary<int, BulletData>();
	public Dictionary<int, ArmData> armDatase = new Dictionary<int, ArmData>();
	public Dictionary<int, HelpItemData> helpItemDatase = new Dictionary<int, HelpItemData>();
	public Dictionary<int, LevelData> levelDatase = new Dictionary<int, LevelData>();
	public Dictionary<int, ShopData> shopDatase = new Dictionary<int, ShopData>();
	public Dictionary<int, MenuLimitedData> menuLimitedDatase = new Dictionary<int, MenuLimitedData>();
	public Dictionary<int, PackageData> packageDatase = new Dictionary<int, PackageData>();
	/// <summary>
	/// Holds only the last row of SingleMiniData, because LoadData overwrites it on every
	/// iteration. Initialize sets it to null, and it stays null if that array is empty.
	/// </summary>
	public SingleModeData singleMiniDatase = new SingleModeData();

	public Dictionary<int, CrossMainBannerData> crossMainBannerDatas = new Dictionary<int, CrossMainBannerData>();

	public string marketUrl = string.Empty;
	public string moreGameURL = string.Empty;
	public string crossPromotionURL = string.Empty;

	public string admob_Android_Banner = string.Empty;
	public string admob_Android_Interstitial = string.Empty;
	public string admob_IOS_Banner = string.Empty;
	public string admob_IOS_Interstitial = string.Empty;

	public string unityAds_Android = string.Empty;
	public string unityAds_Android_Placement = string.Empty;
	public string unityAds_IOS = string.Empty;
	public string unityAds_IOS_Placement = string.Empty;

	public string adColony_Android_AppID = string.Empty;
	public string adColony_Android_ZoneID = string.Empty;
	public string adColony_IOS_AppID = string.Empty;
	public string adColony_IOS_ZoneID = string.Empty;

	public string vungle_Android = string.Empty;
	public string vungle_IOS = string.Empty;

	public string velrovoGameID = string.Empty;
	public string velrovoGameID_URL = string.Empty;

	public GameDataBase() { }

	/// <summary>
	/// Returns the same object after the first call. Creating it loads nothing, so LoadData must
	/// run before the tables hold any rows.
	/// </summary>
	public static GameDataBase GetInstance()
	{
		if (_instance == null) {
			_instance = new GameDataBase();
		}
		return _instance;
	}

	/// <summary>
	/// Copies the six fields shared by the rifle, scope, bullet, arm and help item rows. The JSON
	/// keys differ from the field names: prefab fills prefName and limitlevel fills limitLevel.
	/// </summary>
	private void LoadPubItemData(ItemData itemData, JsonData jsonData)
	{
		itemData.index = (int)jsonData["index"];
		itemData.name = (string)jsonData["name"];
		itemData.prefName = (string)jsonData["prefab"];
		itemData.gold = (int)jsonData["gold"];
		itemData.dia = (int)jsonData["dia"];
		itemData.limitLevel = (int)jsonData["limitlevel"];
	}

	/// <summary>
	/// Empties all tables so LoadData can run again without duplicate-key exceptions.
	/// singleMiniDatase becomes null rather than a new object, so anything reading it between this
	/// call and the next LoadData must handle null.
	/// </summary>
	public void Initialize()
	{
		stageDatase.Clear();
		singleModeDatase.Clear();
		rifleDatase.Clear();
		scopeDatase.Clear();
		bulletDatase.Clear();
		armDatase.Clear();
		helpItemDatase.Clear();
		levelDatase.Clear();
		shopDatase.Clear();
		menuLimitedDatase.Clear();
		packageDatase.Clear();
		crossMainBannerDatas.Clear();
		singleMiniDatase = null;
	}

	/// <summary>
	/// Passes the already-parsed document to StringDatabase. A false result is logged and the
	/// method returns early, but LoadData carries on either way.
	/// </summary>
	public void InitializeStringData(JsonData jsonData)
    {
        if (!StringDatabase.Initialize(jsonData))
        {
            Debug.LogError("Faild init StringDatabase.");
            return;
        }
        Debug.Log("Complete load StringDatabase.");
	}

	public void LoadData()
	{
		// Resources.Load takes a path under a Resources folder without extension and returns null
		// if the asset is absent, after which asset.text throws.
		var asset = Resources.Load("Data/data") as TextAsset;
        // Every later read indexes this parsed tree. A missing key or a value of the wrong JSON
        // type throws and stops the load partway, leaving the tables filled so far in place.
        JsonData jsonData = JsonMapper.ToObject(asset.text);

		//이니셜라이즈 할때 먼저 설정해줌.
        InitializeStringData(jsonData);

        marketUrl = (string)jsonData["init"]["googleStoreUrl"];
		// Appends the device's ad language code and a fixed screen parameter to the base URL, so
		// the stored value depends on the device at load time.
		crossPromotionURL = (string)jsonData["init"]["crossPromotionURL_AOS"]+ Common.GetDeviceLangByAds() + "&screen=col";

		timePerRewardVideo = (int)jsonData["init"]["timePerRewardVideo"];
		rewardVideoPrice = (int)jsonData["init"]["rewardVideoPrice"];
		interstitialAdGameCount = (int)jsonData["init"]["interstitialAdGameCount"];

		moreGameURL = (string)jsonData["init"]["moreGameURL"];
		admob_Android_Banner = (string)jsonData["init"]["admob_Android_Banner"];
		admob_Android_Interstitial = (string)jsonData["init"]["admob_Android_Interstitial"];
		admob_IOS_Banner = (string)jsonData["init"]["admob_IOS_Banner"];
		admob_IOS_Interstitial = (string)jsonData["init"]["admob_IOS_Interstitial"];
		// These IDs are numbers in the JSON, so they are read as int and stored as their decimal
		// string.
		unityAds_Android = ((int)jsonData["init"]["unityAds_Android"]).ToString();
		unityAds_Android_Placement = (string)jsonData["init"]["unityAds_Android_Placement"];
		unityAds_IOS = ((int)jsonData["init"]["unityAds_IOS"]).ToString();
		unityAds_IOS_Placement = (string)jsonData["init"]["unityAds_IOS_Placement"];
		adColony_Android_AppID = (string)jsonData["init"]["adColony_Android_AppID"];
		adColony_Android_ZoneID = (string)jsonData["init"]["adColony_Android_ZoneID"];
		adColony_IOS_AppID = (string)jsonData["init"]["adColony_IOS_AppID"];
		adColony_IOS_ZoneID = (string)jsonData["init"]["adColony_IOS_ZoneID"];
		vungle_Android = (string)jsonData["init"]["vungle_Android"];
		vungle_IOS = (string)jsonData["init"]["vungle_IOS"];
		velrovoGameID = ((int)jsonData["init"]["velrovoGameID"]).ToString();
		velrovoGameID_URL = (string)jsonData["init"]["velrovoGameID_URL"];
		noWindItemInit = (int)jsonData["init"]["noWindItemInit"];
		zoomItemInit = (int)jsonData["init"]["zoomItemInit"];

		#region STAGE DATA
		JsonData stageData = jsonData["StageData"];
		// Each array element becomes one row; an empty array leaves the table empty.
		for (int i = 0; i < stageData.Count; i++) {
			// 초기화 값 설정.
			StageData data = new StageData();
			JsonData datas = stageData[i];
			data.index = (int)datas["index"];
			data.stageName = (string)datas["name"];
			data.stagePrefName = (string)datas["prefab"];
			data.distStart = (int)datas["dist_start"];
			data.distEnd = (int)datas["dist_end"];
			data.cradleIndex = (int)datas["cradleIndex"];
			data.mapSceneName = (string)datas["mapname"];
			data.rewardGold0 = (int)datas["reward_gold0"];
			data.rewardGold1 = (int)datas["reward_gold1"];
			data.rewardGold2 = (int)datas["reward_gold2"];
			data.rewardExp = (int)datas["reward_exp"];
			data.score0 = (int)datas["score0"];
			data.score1 = (int)datas["score1"];
			data.score2 = (int)datas["score2"];
			data.limitBullet = (int)datas["limit_bullet"];
			data.limitTime = (int)datas["limit_time"];
			// Any nonzero is_rush value counts as rush mode.
			data.isRushMode = (int)datas["is_rush"] != 0;
			// Wind is stored in tenths: wind_min 15 becomes 1.5f. The float divisor keeps the
			// fraction.
			data.windMin = (int)datas["wind_min"] / 10.0f;
			data.windMax = (int)datas["wind_max"] / 10.0f;
			// 값 추가.
			stageDatase.Add((int)data.index, data);
		}
		#endregion

		#region SINGLE MODE DATA
		JsonData singleModeData = jsonData["SingleModeData"];
		for (int i = 0; i < singleModeData.Count; i++) {
			// 초기화 값 설정.
			SingleModeData data = new SingleModeData();
			JsonData datas = singleModeData[i];
			data.index = (int)datas["index"];
			data.stagePrefName = (string)datas["prefab"];
			data.distStart = (int)datas["dist_start"];
			data.distEnd = (int)datas["dist_end"];
			data.mapSceneName = (string)datas["mapname"];
			data.limitBullet = (int)datas["limit_bullet"];
			data.limitTime = (int)datas["limit_time"];
			data.windMin = (int)datas["wind_min"] / 10.0f;
			data.windMax = (int)datas["wind_max"] / 10.0f;
			data.limitStage = (int)datas["limit_stage"];
			// 값 추가.
			singleModeDatase.Add((int)data.index, data);
		}
		#endregion

		#region SINGLE MINI DATA
		// Has the same fields as SingleModeData but keeps no table. Each row replaces
		// singleMiniDatase, so with rows indexed 1 and 2 only row 2 remains.
		JsonData singleMiniData = jsonData["SingleMiniData"];
		for (int i = 0; i < singleMiniData.Count; i++)
		{
			// 초기화 값 설정.
			SingleModeData data = new SingleModeData();
			JsonData datas = singleMiniData[i];
			data.index = (int)datas["index"];
			data.stagePrefName = (string)datas["prefab"];
			data.distStart = (int)datas["dist_start"];
			data.distEnd = (int)datas["dist_end"];
			data.mapSceneName = (string)datas["mapname"];
			data.limitBullet = (int)datas["limit_bullet"];
			data.limitTime = (int)datas["limit_time"];
			data.windMin = (int)datas["wind_min"] / 10.0f;
			data.windMax = (int)datas["wind_max"] / 10.0f;
			data.limitStage = (int)datas["limit_stage"];
			// 값 추가.
			singleMiniDatase = data;
		}
		#endregion

		#region RIFLE DATA
		JsonData rifleData = jsonData["RifleData"];
		for (int i = 0; i < rifleData.Count; i++) {
			// 초기화 값 설정.
			RifleData data = new RifleData();
			JsonData datas = rifleData[i];
			LoadPubItemData(data, datas);
			data.shotSoundName = (string)datas["shotsoundname"];
			data.durability = (int)datas["durability"];
			// Power and reload speed are stored in hundredths: power 125 becomes 1.25f.
			data.power = (int)datas["power"] / 100.0f;
			data.reloadSpeed = (int)datas["reloadspeed"] / 100.0f;
			data.useDurability = (int)datas["usedurability"];
			data.repairDurabilityGold = (int)datas["repairdurabilitygold"];
			data.repairDurabilityDia = (int)datas["repairdurabilitydia"];
			// 값 추가.
			rifleDatase.Add((int)data.index, data);
		}
		#endregion

		#region SCOPE DATA
		JsonData scopeData = jsonData["ScopeData"];
		for (int i = 0; i < scopeData.Count; i++) {
			// 초기화 값 설정.
			ScopeData data = new ScopeData();
			JsonData datas = scopeData[i];
			LoadPubItemData(data, datas);
			// Zoom is stored in tenths: 40 becomes 4.0f.
			data.zoom = (int)datas["zoom"] / 10.0f;
			// 값 추가.
			scopeDatase.Add((int)data.index, data);
		}
		#endregion

		#region BULLET DATA
		JsonData bulletData = jsonData["BulletData"];
		for (int i = 0; i < bulletData.Count; i++) {
			// 초기화 값 설정.
			BulletData data = new BulletData();
			JsonData datas = bulletData[i];
			LoadPubItemData(data, datas);
			// decwind and power are stored in hundredths: decwind 30 becomes 0.3f.
			data.decreaseWind = (int)datas["decwind"] / 100.0f;
			data.power = (int)datas["power"] / 100.0f;
			data.count = (int)datas["count"];
			// 값 추가.
			bulletDatase.Add((int)data.index, data);
		}
		#endregion

		#region ARM DATA
		JsonData armData = jsonData["ArmData"];
		for (int i = 0; i < armData.Count; i++) {
			// 초기화 값 설정.
			ArmData data = new ArmData();
			JsonData datas = armData[i];
			LoadPubItemData(data, datas);
			// Bonuses are stored in hundredths: winbonus 150 becomes 1.5f.
			data.loseBonus = (int)datas["losebonus"] / 100.0f;
			data.winBonus = (int)datas["winbonus"] / 100.0f;
			// 값 추가.
			armDatase.Add((int)data.index, data);
		}
		#endregion

		#region HELP ITEM DATA
		JsonData helpItemData = jsonData["HelpItemData"];
		for (int i = 0; i < helpItemData.Count; i++) {
			// 초기화 값 설정.
			HelpItemData data = new HelpItemData();
			JsonData datas = helpItemData[i];
			LoadPubItemData(data, datas);
			data.count = (int)datas["count"];
			// 값 추가.
			helpItemDatase.Add((int)data.index, data);
		}
		#endregion

		#region LEVEL DATA
		JsonData levelData = jsonData["LevelData"];
		for (int i = 0; i < levelData.Count; i++) {
			// 초기화 값 설정.
			LevelData data = new LevelData();
			// The row's index is stored as level and used as the key. IsMaxLevel and
			// DisplayNextExp rely on these keys running from 1 to Count.
			data.level = (int)levelData[i]["index"];
			data.exp = (int)levelData[i]["exp"];
			levelDatase.Add((int)data.level, data);
		}
		#endregion

		#region ShopData
		JsonData shopData = jsonData["ShopData"];
		for (int i = 0; i < shopData.Count; i++)
		{
			ShopData data = new ShopData();
			JsonData datas = shopData[i];
			data.index = (int)datas["index"];
			// EnumUtil turns the type text into a ShopData.ChargeType value.
			data.type = Assets.Scripts.Util.EnumUtil<ShopData.ChargeType>.Parse((string)datas["type"]); 
			data.value = (int)datas["value"];
			data.bonus = (int)datas["bonus"];
			data.price = (int)datas["price"];
			data.localPrice = (string)datas["localPrice"];
			// Only a show value of exactly 1 makes the entry visible; 0, 2 or any other number
			// hides it.
			data.isShow = ((int)datas["show"] == 1);
			data.itemId = (string)datas["item_id"];
			//AddData
			shopDatase.Add((int)data.index, data);
		}
		#endregion

		// Writes the whole parsed document to the log.
		Debug.Log(jsonData.ToString());

		#region PackageData
		JsonData packageData = jsonData["PackageData"];
		for (int i = 0; i < packageData.Count; i++)
		{
			PackageData data = new PackageData();
			JsonData datas = packageData[i];
			data.index = (int)datas["index"];
			data.winditemvalue = (int)datas["winditemvalue"];
			data.zoomitemvalue = (int)datas["zoomitemvalue"];
			data.goldvalue = (int)datas["goldvalue"];
			data.cashvalue = (int)datas["cashvalue"];
			data.price = (int)datas["price"];
			data.localPrice = (string)datas["localPrice"];
			data.isShow = ((int)datas["show"] == 1);
			data.itemId = (string)datas["item_id"];
			data.purchasePossibleCount = (int)datas["purchasePossibleCount"];
			//AddData
			packageDatase.Add((int)data.index, data);
		}
		#endregion

		#region MenuLimitedData
		JsonData menuLimitedData = jsonData["MenuLimitedData"];
		for (int i = 0; i < menuLimitedData.Count; i++)
		{
			MenuLimitedData data = new MenuLimitedData();
			JsonData datas = menuLimitedData[i];
			data.index = (int)datas["index"];
			// Rows are keyed by play mode, not by index, so two rows with the same type throw on
			// Add.
			data.type = Assets.Scripts.Util.EnumUtil<GamePlayMode>.Parse((string)datas["type"]);
			data.level = (int)datas["level"];
			// title and message hold string keys that are resolved here through StringDatabase,
			// which is why InitializeStringData runs at the top of LoadData. An unknown key stores
			// the [STRING] placeholder.
			data.title = StringDatabase.GetString((string)datas["title"]);
			data.message = StringDatabase.GetString((string)datas["message"]);
			//AddData
			menuLimitedDatase.Add((int)data.type, data);
		}
		#endregion
		// Banner entries are built in code rather than read from JSON, and they are added after
		// all JSON tables.
		AddCrossMainBannerData();
        Debug.Log("Load complete. (game data)");
	}

	/*
	 * 라이플 데이터 얻기 ( 인덱스 )
	 */
	public RifleData GetRifleData(int index)
	{
		// Reads through the dictionary indexer, so an index that was never loaded throws
		// KeyNotFoundException. The log runs only when a null entry was stored.
		RifleData data = rifleDatase[index];
		if (data == null) {
			Debug.Log("Not found rifle data. : " + index);
		}
		return data;
	}

	/*
	 * 스코프 데이터 얻기 ( 인덱스 )
	 */
	public ScopeData GetScopeData(int index)
	{
		// Uses the same lookup pattern as GetRifleData, and the same holds for the arm, bullet and
		// help item getters below.
		ScopeData data = scopeDatase[index];
		if (data == null) {
			Debug.Log("Not found scope data. : " + index);
		}
		return data;
	}

	/*
	 * 갑옷 데이터 얻기 ( 인덱스 )
	 */
	public ArmData GetArmData(int index)
	{
		ArmData data = armDatase[index];
		if (data == null)
		{
			Debug.Log("Not found arm data. : " + index);
		}
		return data;
	}

	/*
	 * 총알 데이터 얻기 ( 인덱스 )
	 */
	public BulletData GetBulletData(int index)
	{
		BulletData data = bulletDatase[index];
		if (data == null)
		{
			Debug.Log("Not found bullet data. : " + index);
		}
		return data;
	}

	/*
	 * 헬프아이템 데이터 얻기 ( 인덱스 )
	 */
	public HelpItemData GetHelpItemData(int index)
	{
		HelpItemData data = helpItemDatase[index];
		if (data == null) {
			Debug.Log("Not found helpItem data. : " + index);
		}
		return data;
	}

	/*
	 * 최대 레벨 확인
	 */
	public bool IsMaxLevel(int level)
	{
		bool ret = false;
		// Reads the entry keyed by Count, which is the top level when keys run from 1 to Count.
		// With 50 levels, 50 and above return true.
		if (levelDatase[levelDatase.Count].level <= level) {
			ret = true;
		}
		return ret;
	}

	/*
	 * 경험치 얻기
	 */
	public float DisplayExp(int level, int exp)
	{
		// Subtracts the current level's exp entry from the player's exp: level 3 with an entry of
		// 300 and an exp of 350 gives 50. The int result is returned as a float.
		return exp - levelDatase[level].exp;
	}

	/*
	 * 다음 레벨까지 필요한 경험치
	 */
	public float DisplayNextExp(int level)
	{
		// At or past the last key, there is no level+1 entry, so this reuses the gap between the
		// last two levels. With 50 levels and entries 9000 and 10000 for levels 49 and 50, every
		// level from 50 up gets 1000.
		if (levelDatase.Count <= level) {
			return levelDatase[levelDatase.Count].exp - levelDatase[levelDatase.Count - 1].exp;
		}
		// Otherwise returns the span from this level's entry to the next: entries 300 and 500 for
		// levels 3 and 4 give 200 for level 3.
		return levelDatase[level + 1].exp - levelDatase[level].exp;
	}

	/*
	 * GetMenuLimitedData
	 */
	public MenuLimitedData GetMenuLimitedData(GamePlayMode gamePlayMode)
	{
		// Checks ContainsKey first, so an unknown mode returns null instead of throwing. Callers
		// must handle null.
		MenuLimitedData data = menuLimitedDatase.ContainsKey((int)gamePlayMode) ? menuLimitedDatase[(int)gamePlayMode] : null;
		if (data == null)
		{
			Debug.Log("Not found helpItem data. : " + (int)gamePlayMode);
		}
		return data;
	}

	/// <summary>
	/// shopdata를 구매한 ItemID를 같은  shopdata를 획득
	/// </summary>
	public ShopData GetShopDataByItemID(string itemId)
	{
		// Scans keys 0 through Count-1 rather than the stored keys, so it relies on the shop
		// indexes being exactly 0 to Count-1; a gap makes the indexer throw. The first match is
		// returned.
		for (int i = 0; i < shopDatase.Count; i++)
		{
			if (shopDatase[i].itemId == (ObscuredString)itemId)
			{
				return shopDatase[i];
			}
		}
		return null;
	}

	public PackageData GetPackageDataByItemID(string itemId)
	{
		// Uses the same 0 to Count-1 scan as GetShopDataByItemID, with the same reliance on
		// contiguous indexes.
		for (int i = 0; i < packageDatase.Count; i++)
		{
			if (packageDatase[i].itemId == (ObscuredString)itemId)
			{
				return packageDatase[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Adds four fixed entries keyed by their type's integer value, so calling it twice without
	/// Initialize throws on the repeated keys. Each icon name is a fixed prefix plus the enum
	/// member's name.
	/// </summary>
	private void AddCrossMainBannerData()
	{
		CrossMainBannerData item;
		item = new CrossMainBannerData();
		item.type = CrossMainBannerType.Military;
		item.iconName = "cross_banner_icon_" + CrossMainBannerType.Military.ToString();
		item.titleName_1 = "MILITARY";
		item.titleName_2 = "SHOOTING KING";
		item.market_google_url = "market://details?id=com.velrovo.mshotingking";
		item.market_apple_url = "itms-apps://itunes.apple.com/app/id1356898991";
		crossMainBannerDatas.Add((int)item.type, item);

		item = new CrossMainBannerData();
		item.type = CrossMainBannerType.SlingShot;
		item.iconName = "cross_banner_icon_" + CrossMainBannerType.SlingShot.ToString();
		item.titleName_1 = "SLING SHOT";
		item.titleName_2 = "CHAMPIONSHIP";
		item.market_google_url = "market://details?id=com.velrovo.slingshot";
		item.market_apple_url = "itms-apps://itunes.apple.com/app/id1309486814";
		crossMainBannerDatas.Add((int)item.type, item);

		item = new CrossMainBannerData();
		item.type = CrossMainBannerType.Archery;
		item.iconName = "cross_banner_icon_" + CrossMainBannerType.Archery.ToString();
		item.titleName_1 = "ARCHERY BIG MATCH";
		item.titleName_2 = string.Empty;
		item.market_google_url = "market://details?id=com.velrovo.archerybigm";
		item.market_apple_url = "itms-apps://itunes.apple.com/app/id1255771953";
		crossMainBannerDatas.Add((int)item.type, item);
        
        item = new CrossMainBannerData();
        item.type = CrossMainBannerType.ShootingKing;
        item.iconName = "cross_banner_icon_" + CrossMainBannerType.ShootingKing.ToString();
        item.titleName_1 = "SHOOTING KING";
		item.titleName_2 = string.Empty;
        item.market_google_url = "market://details?id=com.velrovo.shotingking";
        item.market_apple_url = "itms-apps://itunes.apple.com/app/id1216518974";
        crossMainBannerDatas.Add((int)item.type, item);
	}

	public CrossMainBannerData GetCrossMainBannerData(CrossMainBannerType type)
	{
		// Uses the same 0 to Count-1 scan, so it finds entries only when the four banner types'
		// integer values are 0 through 3.
		for (int i = 0; i < crossMainBannerDatas.Count; i++)
		{
			if (crossMainBannerDatas[i].type == type)
			{
				return crossMainBannerDatas[i];
			}
		}
		return null;
	}
}
