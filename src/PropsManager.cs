/*
 * Keeps the item template table read from ti_wupin.dat and the player's held items, saved to
 * PlayerPrefs as text. Template ids below 1000 stand for player-record values (1 ingot, 2 coins, 3
 * experience, 4 boss money, 5 athletics money) or for event-driven rewards. Higher ids are
 * stackable inventory entries in myProps. LoadPropsFromDat must run before CreateProps or
 * InitHadProps, because both clone from allProps. Granting, using and previewing an item all
 * branch on that id range, and granting or using one ends by notifying the GUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PropsManager {
    /// <summary>
    /// Template table keyed by template id; entries are shared originals that CreateProps clones.
    /// </summary>
    private static Dictionary<int,Props> allProps;
    private static Dictionary<int, BaseEvent> allMilitaryEvents;   //军团行动 pvp抢夺事件
    private static List<Props> myProps;
    public static int iMaxPropsId = 10000000;
   
    /// <summary>
    /// The static collections are only created here, so the static members need a PropsManager to
    /// have been constructed first; constructing another one replaces all three with empty
    /// collections.
    /// </summary>
    public PropsManager() {
        allProps = new Dictionary<int, Props>();
        allMilitaryEvents = new Dictionary<int, BaseEvent>();
        myProps = new List<Props>();
    }

    /// <summary>
    /// Clears only the held items in memory; the PlayerPrefs record is left untouched until
    /// SaveHadProp runs again.
    /// </summary>
    public static void DelSaveData()
    {
        if (myProps == null || myProps.Count < 1)
        {
            return;
        }
        myProps.Clear();
    }

    /// <summary>
    /// Parses the format written by SaveHadProp: entries joined by '|', each "templateId,stack".
    /// Parsed items are appended to whatever myProps already holds, without merging duplicates.
    /// </summary>
    public static void InitHadProps()
    {
        string temp_str = PlayerPrefs.GetString(RecordId.PROPS_STATE);
        if (temp_str != null)
        {
            string[] all_prop = temp_str.Split('|');
            if (all_prop != null && all_prop.Length > 0)
            {
                foreach (string one_prop in all_prop)
                {
                    if (one_prop == null)
                    {
                        continue;
                    }
                    string[] pTemp = one_prop.Split(',');
                    // An empty saved string splits into one empty entry, which has fewer than two
                    // fields and is skipped here.
                    if (pTemp == null || pTemp.Length < 2)
                    {
                        continue;
                    }
                    // A non-numeric field makes int.Parse throw; only that entry is dropped and
                    // the loop continues.
                    try
                    {
                        int iTempleteId = int.Parse(pTemp[0]);
                        int iCurrStack = int.Parse(pTemp[1]);
                        myProps.Add(CreateProps(iTempleteId, iCurrStack));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the save string, for example held items 2001 x3 and 2005 x1 become "2001,3|2005,1".
    /// Null slots are skipped, and the separator is only added once something has been written.
    /// </summary>
    public static void SaveHadProp()
    {
        string temp_str = string.Empty;
        for (int i = 0; i < myProps.Count; ++i)
        {
            if (myProps[i] == null)
            {
                continue;
            }
            if (temp_str != string.Empty)
            {
                temp_str += "|";
            }
            temp_str += string.Format("{0},{1}", myProps[i].iTempleteId, myProps[i].iCurrStack);
        }
        PlayerPrefs.SetString(RecordId.PROPS_STATE, temp_str);
    }

    /// <summary>
    /// Returns the amount held of a template: ids 1 to 5 read the live player values. Any other id
    /// returns the stack of the first matching held item, or 0 when none is held.
    /// </summary>
    public static int GetPropsCount(int templete)
    {
        // Ids 6 to 999 match no case and fall through to the held-item search.
        if (templete > 0 && templete < 1000)
        {
            switch (templete)
            {
                case 1:
                    return PlayerManager.currRecord.Ingot;
                case 2:
                    return PlayerManager.currRecord.Coins;
                case 3:
                    return PlayerManager.player.CurExperience;
                case 4:
                    return PlayerManager.currRecord.BossMoney;
                case 5:
                    return PlayerManager.currRecord.AthleticsMoney;
            }
        }
        int count = 0;
        foreach (Props prop in myProps)
        {
            if (prop.iTempleteId == templete)
            {
                count = prop.iCurrStack;
                break;
            }
        }
        return count;
    }


    /// <summary>
    /// Reads the template table from ti_wupin.dat. The fields must be read in exactly this order,
    /// since the file is a packed sequence with a short record count followed by records.
    /// </summary>
    public void LoadPropsFromDat() {
        allProps.Clear();
        FileIO file = new FileIO("ti_wupin.dat", true);
        if (file.CheckFile()) {
            try {
                int count = file.GetShort();
                Debuger.Log("ti_wupin = " + count);
                for (int i = 0; i < count; i++) {
                    Props prop = new Props();
                    prop.iTempleteId = file.GetInt();
                    prop.strName = file.GetString();
                    prop.strIcon = Resource.GetResourceName(file.GetInt());
                    prop.strModel = Resource.GetResourceName(file.GetInt());
                    prop.iBigType = file.GetByte();
                    prop.iQuality = file.GetByte();
                    prop.iLevel = file.GetShort();
                    prop.iMaxStack = file.GetInt();
                    // This field is read only to keep the read position aligned with the next
                    // field.
                    file.GetInt();//time
                    prop.strEvent = file.GetString();

                    prop.InitOrigon(file.GetString());

                    prop.strDes = file.GetString();
                    // When an id appears twice, the first record wins.
                    if (!allProps.ContainsKey(prop.iTempleteId)) {
                        allProps.Add(prop.iTempleteId, prop);
                    }
                }
            } catch (Exception ex) {
                // A read error stops the loop but keeps the records read so far, and the file is
                // still closed below.
                Debuger.Log(ex.ToString());
            }
            file.Close();
        }
        allMilitaryEvents.Clear();
        // Saved items are restored only after the table is filled, so CreateProps can clone full
        // template data for them.
        if (Control.isHadRecord)
            InitHadProps();
    }

    /// <summary>
    /// 根据道具模版id返回一个游戏内道具
    /// </summary>
    /// <param name="templeId"></param>
    /// <returns></returns>
    public static Props CreateProps(int templeId, int num = 1) {
        // A known id yields a clone, so changing its stack leaves the shared template alone. An
        // unknown id yields a bare Props with only id and stack set, so the result is null only if
        // Clone returns null.
        Props prop = null;
        if (allProps.ContainsKey(templeId)) {
            prop = Props.Clone(allProps[templeId]);
            if (prop != null) {
                prop.iCurrStack = num;
            }
        } else {
            prop = new Props();
            prop.iTempleteId = templeId;
            prop.iCurrStack = num;
        }
        return prop;
    }

    /// <summary>
    /// Copies display fields from the template into goods; unknown ids and null goods leave it
    /// unchanged.
    /// </summary>
    public static void GetPropBaseInfo(ref Goods goods) {
        if(goods == null )
        {
            return;
        }
        if (allProps.ContainsKey(goods.iPropId)) {
            Props prop = allProps[goods.iPropId];
            goods.strName = prop.strName;
            goods.strIcon = prop.strIcon;
            goods.bQuality = prop.iQuality;
            goods.strDes = prop.strDes;
            goods.isOrigionSystemOpen = prop.isOrigionSystemOpen;
        }
    }

    /// <summary>
    /// Returns the template's origions array itself, not a copy, or null for an unknown id.
    /// </summary>
    public static Origion[] GetPropOrigion(int templete) {
        if (allProps.ContainsKey(templete)) {
            return allProps[templete].origions;
        }
        return null;
    }

    /// <summary>
    /// Creates the item and grants it, handing back through extra any items granted on top of it;
    /// extra is not assigned when creation fails.
    /// </summary>
    public static Props HandleGetProps(ref Props[] extra, int templeteid, int count, bool ui_tips = false, string name = "", int number = 1, bool use_rmb = false) {
        Props prop = CreateProps(templeteid, count);
        if (prop != null) {
            extra = HandleGetProps(prop, ui_tips, name, number, use_rmb);
        } else {
            // Reached only when CreateProps returns null, which happens only if cloning a known
            // template fails.
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("不存在该物品!!"), false, null));
        }
        return prop;
    }

    /// <summary>
    /// Same as the overload above, but it drops the extra items and always uses the default use_rmb
    /// of false.
    /// </summary>
    public static Props HandleGetProps(int templeteid, int count, bool ui_tips = false, string name = "", int number = 1)
    {
        Props prop = CreateProps(templeteid, count);
        if (prop != null)
        {
            HandleGetProps(prop, ui_tips, name, number);
        }
        else
        {
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("不存在该物品!!"), false, null));
        }
        return prop;
    }

    /// <summary>
    /// Core grant routine. Ids below 1000 change player values or run the template's event string.
    /// Other ids merge into the held list. Every granted name is reported to
    /// DeviceInterface.GetEquipment with 1 when use_rmb is set and 2 otherwise.
    /// </summary>
    public static Props[] HandleGetProps(Props prop, bool ui_tips = true, string name = "", int number = 1, bool use_rmb = false) {
        Props[] extra = null;
        if (prop.iTempleteId < 1000) {
            switch (prop.iTempleteId) {
                case 1:
                    PlayerManager.currRecord.ModifyIngot(prop.iCurrStack,false,ui_tips,name,number);
                    DeviceInterface.GetEquipment("元宝", use_rmb ? 1 : 2);
                    break;
                case 2:
                    PlayerManager.currRecord.ModifyCoins(prop.iCurrStack, false, ui_tips, name, number);
                    DeviceInterface.GetEquipment("铜钱", use_rmb ? 1 : 2);
                    break;
                case 3:
                    Control.playerManager.ModifyExp(prop.iCurrStack, ui_tips);
                    break;
                case 4:
                    PlayerManager.currRecord.ModifyBossMoney(prop.iCurrStack, false, ui_tips, name, number);
                    break;
                case 5:
                    PlayerManager.currRecord.ModifyAthleticsMoney(prop.iCurrStack, false, ui_tips, name, number);
                    break;
                default:
                    // strEvent holds '|'-separated entries, each "code,arg[,arg2[,arg3]]". For
                    // example "61,3,2|50,1" grants cloth fashion 3 with arg2 2 and arg3 defaulting
                    // to 1, then turns on doubleDrop.
                    if (prop.strEvent != null) {
                        string[] event_info = prop.strEvent.Split('|');
                        if (event_info == null || event_info.Length < 1) {
                            return null;
                        }
                        for (int i = 0; i < event_info.Length; ++i) {
                            string[] pTemp = event_info[i].Split(',');
                            if (pTemp == null || pTemp.Length < 1) {
                                continue;
                            }
                            // Any parse failure, such as a missing argument or a value over 255
                            // for a byte field, skips just that entry.
                            try {
                                int templeteId = int.Parse(pTemp[0]);
                                int viualId = 0;
                                switch (templeteId) {
                                    case 61:
                                        viualId = byte.Parse(pTemp[1]);
                                        // extra is overwritten by each fashion entry, so only the
                                        // last fashion grant's items reach the caller and the
                                        // reporting loop below.
                                        extra = FashionManagr.HandleGetFashion(EFashionType.ECloth, (byte)viualId, false, (pTemp.Length > 2) ? int.Parse(pTemp[2]) : 1, (pTemp.Length > 3) ? int.Parse(pTemp[3]) : 1);
                                        break;
                                    case 63:
                                        viualId = byte.Parse(pTemp[1]);
                                        extra = FashionManagr.HandleGetFashion(EFashionType.EHead, (byte)viualId, false, (pTemp.Length > 2) ? int.Parse(pTemp[2]) : 1, (pTemp.Length > 3) ? int.Parse(pTemp[3]) : 1);
                                        break;
                                    case 62:
                                        viualId = byte.Parse(pTemp[1]);
                                        extra = FashionManagr.HandleGetFashion(EFashionType.EWeapon, (byte)viualId, false, (pTemp.Length > 2) ? int.Parse(pTemp[2]) : 1, (pTemp.Length > 3) ? int.Parse(pTemp[3]) : 1);
                                        break;
                                    case 55:
                                        viualId = int.Parse(pTemp[1]);
                                        SkillGUI.HandleGetSkill(viualId, 1);
                                        break;
                                    case 111:
                                        viualId = int.Parse(pTemp[1]);
                                        int eat_item = 1;
                                        // The optional third field is parsed as a byte, so values
                                        // above 255 throw and the pet entry is skipped.
                                        if (pTemp.Length > 2)
                                        {
                                            eat_item = byte.Parse(pTemp[2]);
                                        }
                                        PetManager.SetHadPet(viualId, eat_item);
                                        break;
                                    case 50:
                                        // Code 50 sets a permanent flag on the player record: 1
                                        // double drop, 2 double experience, 3 auto-fight; other
                                        // values do nothing.
                                        viualId = byte.Parse(pTemp[1]);
                                        switch (viualId)
                                        { 
                                            case 1:
                                                PlayerManager.currRecord.doubleDrop = true;
                                                break;
                                            case 2:
                                                PlayerManager.currRecord.doubleExp = true;
                                                break;
                                            case 3:
                                                PlayerManager.currRecord.canAutoFight = true;
                                                break;
                                        }
                                        break;
                                }
                            }
                            catch (Exception)
                            { 
                            }
                        }
                    }
                    break;
            }
            if (extra != null) {
                for (int i = 0; i < extra.Length; ++i) {
                    if (extra[i] != null) {
                        DeviceInterface.GetEquipment(extra[i].strName, use_rmb ? 1 : 2);
                    }
                }
            }
        } else {
            // Adds the new amount to the first held stack with the same id; otherwise the passed
            // prop object itself is stored in myProps, so the caller's reference becomes the held
            // entry.
            bool add_new = false;
            foreach (Props in_prop in myProps) {
                if (in_prop.iTempleteId == prop.iTempleteId) {
                    in_prop.iCurrStack += prop.iCurrStack;
                    add_new = true;
                    break;
                }
            }
            if (!add_new) {
                myProps.Add(prop);
            }
            DeviceInterface.GetEquipment(prop.strName, use_rmb ? 1 : 2);
        }
        // Sent after every grant path that gets this far, so open views refresh their counts.
        Control.guiManager.SendPropModifyEvent();
        return extra;
    }

    /// <summary>
    /// Spends an amount: for ids 1, 2, 4 and 5 the player value is lowered by number. Other ids
    /// below 1000, including experience (3), change nothing but still trigger the GUI refresh.
    /// </summary>
    public static void HandleUseProps(int templete, int number) {
        if (templete < 1000) {
            switch (templete) {
                case 1:
                    PlayerManager.currRecord.ModifyIngot(-number, false,false,string.Empty,1);
                    DeviceInterface.ConsumeEquipment("元宝", number);
                    break;
                case 2:
                    PlayerManager.currRecord.ModifyCoins(-number, false, false, string.Empty, 1);
                    DeviceInterface.ConsumeEquipment("铜钱", number);
                    break;
                case 4:
                    PlayerManager.currRecord.ModifyBossMoney(-number, false, false, string.Empty, 1);
                    break;
                case 5:
                    PlayerManager.currRecord.ModifyAthleticsMoney(-number, false, false, string.Empty, 1);
                    break;
            }
        } else {
            // Only the first held entry with this id is reduced. If none is held, nothing is
            // consumed and nothing is reported.
            foreach (Props in_prop in myProps) {
                if (in_prop.iTempleteId == templete) {
                    in_prop.iCurrStack -= number;
                    // A stack that drops to zero or below is clamped to 0 and removed. The break
                    // right after it matters, because advancing the foreach after Remove would
                    // throw on the changed list.
                    if (in_prop.iCurrStack <= 0) {
                        in_prop.iCurrStack = 0;
                        myProps.Remove(in_prop);
                    }
                    // The removed entry is still used here for its name, so usage is recorded even
                    // when it was the last one.
                    Statistics.UseItem(in_prop.strName, number);
                    DeviceInterface.ConsumeEquipment(in_prop.strName, number);
                    break;
                }
            }
        }
        Control.guiManager.SendPropModifyEvent();
    }

    /// <summary>
    /// Previews an item's event string without consuming it or changing the held list. use_fashion
    /// is set true only by the three fashion codes, and is never reset to false here.
    /// </summary>
    public static void HandlTryUseProps(int templete, ref bool use_fashion) {
        if (allProps.ContainsKey(templete)) {
            string event_str = allProps[templete].strEvent;
            if (event_str != null) {
                string[] event_info = event_str.Split('|');
                if (event_info == null || event_info.Length < 1) {
                    return;
                }
                for (int i = 0; i < event_info.Length; ++i) {
                    string[] pTemp = event_info[i].Split(',');
                    if (pTemp == null || pTemp.Length < 1) {
                        continue;
                    }
                    try {
                        int templeteId = int.Parse(pTemp[0]);
                        int viualId = 0;
                        int hair_color = 1;
                        int body_color = 1;
                        // Colour fields default to 1 when the entry has fewer fields; parse errors
                        // skip the entry as in the grant path.
                        switch (templeteId) {
                            case 61:
                                viualId = byte.Parse(pTemp[1]);
                                if (pTemp.Length > 2)
                                {
                                    hair_color = byte.Parse(pTemp[2]);
                                }
                                if (pTemp.Length > 3)
                                {
                                    body_color = byte.Parse(pTemp[3]);
                                }
                                FashionManagr.SetTryUseFashion(EFashionType.ECloth, (byte)viualId, hair_color, body_color);
                                use_fashion = true;
                                break;
                            case 63:
                                viualId = byte.Parse(pTemp[1]);
                                // For head fashion only the fourth field is read, so hair_color
                                // stays 1 whatever the third field holds.
                                if (pTemp.Length > 3)
                                {
                                    body_color = byte.Parse(pTemp[3]);
                                }
                                FashionManagr.SetTryUseFashion(EFashionType.EHead, (byte)viualId, hair_color, body_color);
                                use_fashion = true;
                                break;
                            case 62:
                                if (pTemp.Length > 2)
                                {
                                    hair_color = byte.Parse(pTemp[2]);
                                }
                                if (pTemp.Length > 3)
                                {
                                    body_color = byte.Parse(pTemp[3]);
                                }
                                viualId = byte.Parse(pTemp[1]);
                                FashionManagr.SetTryUseFashion(EFashionType.EWeapon, (byte)viualId, hair_color, body_color);
                                use_fashion = true;
                                break;
                            // For the pet code the optional third field is passed on through
                            // hair_color, defaulting to 1.
                            case 111:
                                viualId = int.Parse(pTemp[1]);
                                hair_color = 1;
                                if (pTemp.Length > 2)
                                {
                                    hair_color = byte.Parse(pTemp[2]);
                                }
                                PetManager.HandleTryUsePet(viualId, hair_color);
                                break;
                            // Code 50 with value 1 starts AI control with an argument of 15, only
                            // when a player state exists and AI control is not already running;
                            // other values do nothing here.
                            case 50:
                                viualId = byte.Parse(pTemp[1]);
                                switch(viualId)
                                {
                                    case 1:
                                        if (PlayerManager.playerState != null && !PlayerManager.playerState.IsAiControl)
                                        {
                                            PlayerManager.playerState.StartAiControl(15);
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                    catch (Exception) { 
                    }
                }
            }
        }
    }

    /// <summary>
    /// Delegates to the shared template's own HandleToGetProps with gui_id; unknown ids do nothing.
    /// </summary>
    public static void HandleToGetProps(int templete,int gui_id) {
        if (allProps.ContainsKey(templete)) {
            Props prop = allProps[templete];
            if (prop == null) {
                return;
            }
            prop.HandleToGetProps(gui_id);
        }
    }

}
