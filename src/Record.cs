/*
 * Holds the single save record: four currencies, spend totals, play flags and the Player. Coins
 * and Ingot are stored XOR'd with RandomValue, while AthleticsMoney and BossMoney are stored
 * offset by it. Each Modify method applies a signed change, announces it, reports it to
 * Statistics, adds it and floors the result at zero. RecordId lists string keys whose comments tie
 * them to player, scene, fashion, pet, prop, mission and other data.
 */
using UnityEngine;
using System;

//游戏唯一存档
public class Record
{
	private int iIngot; //元宝
	private int iCoins; //铜钱
	private int iBossMoney; //世界BOSS币
	private int iAthleticsMoney; //竞技币
	public int iUsedCoins; //总共消费铜钱
	public int iUsedIngot; //总共消费元宝
	
	/// <summary>
	/// Key for the four currency fields; changing it without rewriting them makes every currency
	/// getter return a wrong amount.
	/// </summary>
	public int RandomValue;

	public bool doubleExp;
	public bool doubleDrop; //双倍掉落
	public bool canAutoFight;//能否挂机打怪
	
	public Player currPlayer;//玩家
	
	public Record()
	{
		// Set before the currency writes below so they are stored under this key.
		RandomValue=UnityEngine.Random.Range(1,int.MaxValue);
		Coins=0;
		Ingot=0;
		AthleticsMoney=0;
		BossMoney=0;
		currPlayer=new Player();
	}
	
	public int Coins{get{return iCoins^RandomValue;}set{iCoins=value^RandomValue;}}
	public int Ingot{get{return iIngot^RandomValue;}set{iIngot=value^RandomValue;}}
	/// <summary>
	/// Offset instead of XOR; adding and then subtracting the key gives back the amount that was
	/// set.
	/// </summary>
	public int AthleticsMoney{get{return iAthleticsMoney-RandomValue;}set{iAthleticsMoney=value+RandomValue;}}
	public int BossMoney{get{return iBossMoney-RandomValue;}set{iBossMoney=value+RandomValue;}}
	
	public void ModifyIngot(int ingot,bool prompt_msg=false,bool ui_tips=false,string name="",int number=1)
	{
		string strPrompt=string.Empty;
		// A positive amount gives a gain prompt, a sound and a reward statistic. A negative one
		// gives a spend prompt, adds the absolute amount to iUsedIngot and reports a use. Zero
		// does neither.
		if(ingot > 0)
		{
			strPrompt=S._("获得元宝 + ")+ingot;
			Control.audioManager.PlaySound("ui/huodejinbi5");
			Statistics.OnReward(ingot,name);
		}
		else if(ingot < 0)
		{
			strPrompt=S._("消耗元宝  ")+Mathf.Abs(ingot);
			iUsedIngot+=Mathf.Abs(ingot);
			Statistics.UseCoins(name,number,"元宝",Mathf.Abs(ingot));
		}
		if(ingot != 0)
		{
			// Unlike the other Modify methods, this also requires playerGameObject to exist before
			// adding the in-game prompt.
			if(prompt_msg && PlayerManager.playerGameObject!=null && PlayerManager.playerState!=null)
			{
				PlayerManager.playerState.Draw.AddPromptMsg(new NormalPromptMsg("<Attr Cy>"+strPrompt+"</Attr>"));
			}
			if(ui_tips)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f,strPrompt));
			}
		}
		Ingot+=ingot;

        // Mathf.Clamp with the value as its own upper bound only floors it at zero: 30 ingots with
        // ModifyIngot(-50) go to -20 and end at 0.
        Ingot = Mathf.Clamp(Ingot, 0, Ingot);
	}

    /// <summary>
    /// Same flow as ModifyIngot, plus a full save of player data when the change exceeds 200000
    /// either way.
    /// </summary>
    public void ModifyCoins(int coins, bool prompt_msg = false, bool ui_tips = false, string name = "", int number = 1)
	{
		string strPrompt=string.Empty;
		if(coins > 0)
		{
			strPrompt=S._("获得铜钱 + ")+coins;
			Control.audioManager.PlaySound("ui/huodejinbi5");
			Statistics.OnReward(coins,name);
		}
		else if(coins < 0)
		{
			strPrompt=S._("消耗铜钱  ")+Mathf.Abs(coins);
			iUsedCoins+=Mathf.Abs(coins);
			Statistics.UseCoins(name,number,"铜钱",Mathf.Abs(coins));
		}
		if(coins != 0)
		{
			if(prompt_msg && PlayerManager.playerState!=null)
			{
				PlayerManager.playerState.Draw.AddPromptMsg(new NormalPromptMsg("<Attr Cy>"+strPrompt+"</Attr>"));
			}
			if(ui_tips)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f,strPrompt));
			}
		}
		Coins += coins;
        Coins = Mathf.Clamp(Coins, 0, Coins);

        // Example: ModifyCoins(-250000) saves, but ModifyCoins(200000) does not, since the test is
        // strictly greater.
        if (Mathf.Abs(coins) > 200000)
        {
            Control.playerManager.SaveAllPlayerData();
        }
	}
	/// <summary>
	/// Boss currency follows the same steps, reported under its own currency name, with the same
	/// floor at zero and the same large-change save.
	/// </summary>
	public void ModifyBossMoney(int bossMoney,bool prompt_msg=false,bool ui_tips=false,string name="",int number=1)
	{
		string strPrompt=string.Empty;
		if(bossMoney > 0)
		{
            strPrompt = S._("获得世界BOSS币 + ") + bossMoney;
			Control.audioManager.PlaySound("ui/huodejinbi5");
			Statistics.OnReward(bossMoney,name);
		}
		else if(bossMoney < 0)
		{
            strPrompt = S._("消耗世界BOSS币  ") + Mathf.Abs(bossMoney);
			iUsedCoins+=Mathf.Abs(bossMoney);
			Statistics.UseCoins(name,number,"世界BOSS币",Mathf.Abs(bossMoney));
		}
		if(bossMoney != 0)
		{
			if(prompt_msg && PlayerManager.playerState!=null)
			{
				PlayerManager.playerState.Draw.AddPromptMsg(new NormalPromptMsg("<Attr Cy>"+strPrompt+"</Attr>"));
			}
			if(ui_tips)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f,strPrompt));
			}
		}
		BossMoney += bossMoney;
        BossMoney = Mathf.Clamp(BossMoney, 0, BossMoney);

        if (Mathf.Abs(bossMoney) > 200000)
        {
            Control.playerManager.SaveAllPlayerData();
        }
	}
	
	/// <summary>
	/// Arena points follow the same steps as the boss currency, with their own prompt text and
	/// currency name.
	/// </summary>
	public void ModifyAthleticsMoney(int athleticsMoney,bool prompt_msg=false,bool ui_tips=false,string name="",int number=1)
	{
		string strPrompt=string.Empty;
		if(athleticsMoney > 0)
		{
            strPrompt = S._("获得竞技积分 + ") + athleticsMoney;
			Control.audioManager.PlaySound("ui/huodejinbi5");
			Statistics.OnReward(athleticsMoney,name);
		}
		else if(athleticsMoney < 0)
		{
            strPrompt = S._("消耗竞技积分  ") + Mathf.Abs(athleticsMoney);
			iUsedCoins+=Mathf.Abs(athleticsMoney);
			Statistics.UseCoins(name,number,"竞技积分",Mathf.Abs(athleticsMoney));
		}
		if(athleticsMoney != 0)
		{
			if(prompt_msg && PlayerManager.playerState!=null)
			{
				PlayerManager.playerState.Draw.AddPromptMsg(new NormalPromptMsg("<Attr Cy>"+strPrompt+"</Attr>"));
			}
			if(ui_tips)
			{
				Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f,strPrompt));
			}
		}
		AthleticsMoney += athleticsMoney;
        AthleticsMoney = Mathf.Clamp(AthleticsMoney, 0, AthleticsMoney);

        if (Mathf.Abs(athleticsMoney) > 200000)
        {
            Control.playerManager.SaveAllPlayerData();
        }
	}
}

/// <summary>
/// Record Id.
/// </summary>
public static class RecordId
{
    /// <summary>
    /// The string values, not the field names, are the keys; each field is static and writable
    /// rather than const.
    /// </summary>
    public static string IS_EXIST_RECORD                = "is_exist_record";

    //玩家数据
    public static string PLAYER_ATTR_DATA               = "player_attr";
    //用户已经用掉的铜钱
    public static string PLAYER_USED_COINS              = "used_conins";
    //用户的当前拥有的铜钱
    public static string PLAYER_CURR_COINS              = "player_curr_coins";
    //用户已经用掉的元宝
    public static string PLAYER_USED_INGOT              = "used_ingot";
    //用户的当前拥有的元宝
    public static string PLAYER_CURR_INGOT              = "player_curr_ingot";
    //用户的货币随机数
    public static string PLAYER_MONEY_RANDOM            = "player_money_random";
	//场景数据
	public static string SCENE_STATE                    = "scene_state";
	//时装数据
	public static string FASHION_STATE                  = "fashion_state";
	public static string FASHION_STAR_STATE             = "fashion_star_state";
	//宠物数据
	public static string PET_STATE                      = "pet_state";
	public static string STORE_STATE                    = "store_state";
	//物品数据
	public static string PROPS_STATE                    = "props_state";
    //双倍掉落状态
    public static string DOUBLE_DROP_STATE              = "double_drop_state";
    //双倍奖励状态
    public static string DOUBLE_AWARD_STATE             = "double_award_state";
    //自动战斗状态
    public static string AUTO_FIGHT_STATE               = "auto_fight_state";
    //技能数据
    public static string SKILL_STATE                    = "skill_state";
    public static string ONE_DIG_TIME                   = "o_dig_time";
    public static string TEN_DIG_TIME                   = "t_dig_time";
    public static string ONE_DIG_STATE                  = "o_dig_state";
    public static string SINGLE_TEN_DIG_STATE           = "s_ten_dig_state";
    public static string DOUBLE_TEN_DIG_STATE           = "d_ten_dig_state";
    //成就任务状态
    public static string ACHIEVEMENT_STATE              = "achievement_state";
    //每日任务状态
    public static string DAY_MISSION_STATE              = "day_mission_state";
    public static string LAST_EXIT_TIME                 = "last_exit_time";
    //连续登陆天数
    public static string LOGIN_DAY                      = "login_day_state";
    //引导
    public static string GUIDE_STATE                    = "guide_state";
    public static string GIFT_TIP_STATE                 = "gift_tip_state";
    //购买记录
    public static string BUY_RECORD                     = "query_pay";
}
