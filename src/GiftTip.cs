/*
 * Holds one gift-popup rule parsed from config strings. InitTriggerGifts fills the candidate store
 * ids, and ComputeTrigger and ComputeConditions parse the trigger and the condition list.
 * ExistCanBuyGift drops sold-out candidates and picks StoreId. MeetTheConditions then checks each
 * condition, and its store-state check reads that StoreId. OpenGiftUI opens the store gift window
 * for StoreId, or RaiseForceGUI when StoreId is -1. Malformed entries are dropped silently by
 * empty catch blocks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ComponentEngine;

/// <summary>
/// 礼包弹出
/// </summary>
public class GiftTip
{

	public int iTipId;

	public GiftCondition[] Conditions;

	public GiftTrigger Trigger;

	private List<int> giftList = new List<int>();

	public int iMaxTime = 0;

	public int iCurrTime = 0;

	public int show_type = 0;

	public int StoreId;


	public GiftTip()
	{
	}

	/// <summary>
	/// Splits on '|' and appends each integer to giftList without clearing it, so repeated calls
	/// accumulate. Non-numeric parts are skipped by the catch. Example: "101|x|102" gives giftList
	/// [101, 102] and StoreId 101.
	/// </summary>
	public void InitTriggerGifts (string str_gifts)
	{
		if (str_gifts == null) {
			return;
		}
		string[] split_pre = str_gifts.Split ('|');
		if (split_pre == null || split_pre.Length < 1) {
			return;
		}
		for (int i = 0; i < split_pre.Length; ++i) {
			try {
				giftList.Add (int.Parse (split_pre [i]));
			} catch (Exception e) {
			}

		}
		if (giftList.Count > 0) {
			StoreId = giftList [0];
		}
	}

	public void OpenGiftUI (string gui_name, Scene clickScene = null, MyGiftTipManager.CloseGiftTip closeEvent = null)
	{
		if (StoreId == -1) {
			Control.guiManager.OpenGUI (new RaiseForceGUI (clickScene));
		} else {
			StoreManager.OpenGiftGUI (gui_name, StoreId, false, clickScene, closeEvent);
		}
	}

	/// <summary>
	/// Each '|' segment is "type,param". Segments with fewer than two parts or a non-numeric type
	/// are skipped, and each valid one overwrites Trigger, so the last one wins. Example:
	/// "1,Main|3,5" leaves Type EFinishScene and Fir_parm "5".
	/// </summary>
	public void ComputeTrigger (string str_trigger)
	{
		if (str_trigger == null) {
			return;
		}
		string[] split_pre = str_trigger.Split ('|');
		if (split_pre == null || split_pre.Length < 1) {
			return;
		}
		foreach (string tmpStr in split_pre) {
			string[] arry_cond = tmpStr.Split (',');
			if (arry_cond == null || arry_cond.Length < 2) {
				continue;
			}
			try {
				GiftTrigger tmpTrigger = new GiftTrigger ();
				tmpTrigger.Type = (ETrigger)int.Parse (arry_cond [0]);
				tmpTrigger.Fir_parm = arry_cond [1];
				Trigger = tmpTrigger;

			} catch (Exception e) {
			}
		}
	}

	/// <summary>
	/// Each '|' segment is "type#p1,p2,...". Conditions is replaced by the valid segments, which
	/// may give an empty array. Example: "1#1001,1|4#0,20" gives one scene-state condition and one
	/// pet condition.
	/// </summary>
	public void ComputeConditions (string str_condition)
	{
		if (str_condition == null) {
			return;
		}
		string[] split_pre = str_condition.Split ('|');
		if (split_pre == null || split_pre.Length < 1) {
			return;
		}
		List<GiftCondition> tmpConditions = new List<GiftCondition> ();
		foreach (string tmpStr in split_pre) {
			string[] arry_cond = tmpStr.Split ('#');
			if (arry_cond == null || arry_cond.Length < 2) {
				continue;
			}
			try {
				GiftCondition tmpCondition;
				tmpCondition = new GiftCondition ();
				tmpCondition.Type = (ECondition)int.Parse (arry_cond [0]);
				tmpCondition.parms = arry_cond [1].Split (',');
				tmpConditions.Add (tmpCondition);
			} catch (Exception e) {
			}
		}
		Conditions = tmpConditions.ToArray ();
	}

	public bool ExistCanBuyGift ()
	{
		if (giftList.Count < 1) {
			return false;
		}
		StoreData csv = null;
		// -100 marks that nothing has been chosen; the method returns false exactly when this
		// value survives.
		StoreId = -100;
		List<int> cantBuyGift = new List<int> ();
		for (int i = 0; i < giftList.Count; i++) {
			csv = StoreManager.GetStoreById (giftList [i]);
			// Only gifts whose buy limit is set (not -1) and already reached are removed, and the
			// removal from giftList is permanent. Ids without store data stay candidates.
			if (csv != null && csv.iMaxBuyTime != -1 && csv.iHadBuyTime >= csv.iMaxBuyTime) {
				cantBuyGift.Add (giftList [i]);
			} else {
				continue;
			}
		}
		for (int i = 0; i < cantBuyGift.Count; i++) {
			giftList.Remove (cantBuyGift [i]);
		}
		cantBuyGift.Clear ();
		if (giftList.Count > 0) {
			//按顺序显示
			if (show_type == 0) {
				StoreId = giftList [0];
			}
			//随机显示
			else {
				StoreId = giftList [UnityEngine.Random.Range (0, giftList.Count)];
			}
		}
		return StoreId == -100 ? false : true;
	}

	public bool MeetTheConditions ()
	{
		// Every condition must pass. A condition whose parsing throws, or whose type has no case,
		// counts as passed.
		if (Conditions == null || Conditions.Length < 1) {
			return true;
		}
		for (int i = 0; i < Conditions.Length; i++) {
			try {
				switch (Conditions [i].Type) {
				//副本通关状态
				case ECondition.ESceneState:
					if (Conditions [i].parms.Length < 2) {
						return false;
					} else {
						int state = int.Parse (Conditions [i].parms [1]);
						int curState = ChooseFubenGUI.GetSceneApp (int.Parse (Conditions [i].parms [0]));
						// Target state 1 means "at least 1", and any other target needs an exact
						// match. Example: parms "1001,1" with current state 3 passes, while
						// "1001,0" with current state 3 fails.
						if (state == 1) {
							if (curState < state) {
								return false;
							}
						} else if (state != curState) {
							return false;
						}
					}
					break;
				//礼包购买状态
				case ECondition.EStoreState:
					// Reads the currently chosen StoreId, so ExistCanBuyGift should run first. An
					// unknown store passes this condition only.
					StoreData tmpData = StoreManager.GetStoreById (StoreId);
					if (tmpData == null) {
						break;
					}
					// parms[0] equal to 1 requires at least one purchase; any other value requires
					// none.
					if (int.Parse (Conditions [i].parms [0]) == 1) {
						//购买过
						if (tmpData.iHadBuyTime <= 0) {
							return false;
						}
					} else {
						//未购买过
						if (tmpData.iHadBuyTime > 0) {
							return false;
						}
					}
					break;
				//时装
				case ECondition.EFashionStatus:
					// parms[0] equal to 1 requires owning the fashion given by parms[1] and
					// parms[2]; any other value requires not owning it.
					if (int.Parse (Conditions [i].parms [0]) == 1) {
						//拥有其某部位时装
						if (!FashionManagr.IsHadFashion ((EFashionType)int.Parse (Conditions [i].parms [1]), byte.Parse (Conditions [i].parms [2]), -1, -1)) {
							return false;
						}
					} else {
						//未拥有
						if (FashionManagr.IsHadFashion ((EFashionType)int.Parse (Conditions [i].parms [1]), byte.Parse (Conditions [i].parms [2]), -1, -1)) {
							return false;
						}
					}
					break;
				//精灵
				case ECondition.EPetState:
					if (int.Parse (Conditions [i].parms [0]) == 1) {
						//拥有某只精灵
						if (!PetManager.IsHadPet (int.Parse (Conditions [i].parms [1]))) {
							return false;
						}
					} else {
						//未拥有
						if (PetManager.IsHadPet (int.Parse (Conditions [i].parms [1]))) {
							return false;
						}
					}
					break;
					
				}
			} catch (Exception e) {
			}
		}
		return true;
	}

	public enum ETrigger
	{
		EOpenGUI = 1,
		EEnterScene = 2,
		EFinishScene = 3,
		EFailScene = 4
	}

	public enum ECondition
	{
		ESceneState = 1,
		EStoreState = 2,
		EFashionStatus = 3,
		EPetState = 4
	}

}
public class GiftTrigger
{
	public GiftTip.ETrigger Type;
	public string Fir_parm;
	public GiftTrigger ()
	{
		
	}
}
