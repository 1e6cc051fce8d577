/// <summary>
/// Holds the save keys and fixed numbers other code shares: the energy cap, its starting cap and
/// its recovery interval in seconds, the role ids and their unlock thresholds, a coin amount, and
/// the keys for the settings flags. PlayerDataManager uses the same key strings and role ids as
/// literals, so editing a value here does not change what it reads or writes.
/// </summary>
public class ConstSaveData
{
	public const string KEY = "06202326";

	public const string ENERGY = "EnergySaveInfo";
	public const string ENERGY_MAX_SAVE = "EnergyMax";
	public const int ENERGY_MAX = 5; //体力最大值
	public const int ENERGY_VARIABLE_MAX = 2; //初始体力最大值
	public const int ENERGY_INTERVAL = 1800;//体力计算的时间间隔半小时

	public const string LEVEL = "PlayerLevelSaveInfo";

	//角色
	public const string OWNED_ROLES = "OwnedRoles";
	public const string USING_ROLE = "UsingRole";
	public const string NEW_UNLOCK_ROLE = "NewUnlockRole";
	//金币
	public const string COINS = "Coins";

	//立体人物相关
	public const int FREE_ROLE_ID = 1000;
	public const int SHARE_ROLE_ID = 1053;
	public const int SHARE_ROLE_TIMES = 10;
	public const int STAR_ROLE_ID = 1054;
	public const int STAR_ROLE_UNLOCK_NUM = 150;


	public const int ZENG_SONG_JIN_BI = 100;

	//音乐，音效，反馈状态
	public const string MUSIC = "Music";
	public const string SOUND = "Sound";
	public const string FEEDBACK = "Feedback";
	public const string FIRST_ENTER = "FirstEnter";

	public const string ANTI_ALIASING = "AntiAliasing"; 
}
