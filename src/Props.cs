/*
 * Describes a prop row and the places it can be obtained, and sends the player to one of them on
 * request. InitOrigon turns the origin string into the origions array and the isOrigionSystemOpen
 * flag, which HandleToGetProps then reads.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 道具模板/实例（ti_wupin.dat 的一行）
/// </summary>
public class Props
{
	public int iTempleteId;
	public string strName;
	public string strIcon;
	public string strModel;
	public byte iBigType;		//大类
	public byte iQuality;		//品质
	public int iLevel;
	public int iMaxStack;		//最大叠加
	public int iCurrStack;		//当前数量
	public string strEvent;		//使用/获得事件
	public string strDes;

	public Origion[] origions = new Origion[0];	//获取途径
	public bool isOrigionSystemOpen;			//有可前往的获取途径

	public static Props Clone(Props src)
	{
		if (src == null)
		{
			return null;
		}
		Props prop = new Props();
		prop.iTempleteId = src.iTempleteId;
		prop.strName = src.strName;
		prop.strIcon = src.strIcon;
		prop.strModel = src.strModel;
		prop.iBigType = src.iBigType;
		prop.iQuality = src.iQuality;
		prop.iLevel = src.iLevel;
		prop.iMaxStack = src.iMaxStack;
		prop.iCurrStack = src.iCurrStack;
		prop.strEvent = src.strEvent;
		prop.strDes = src.strDes;
		// The origin array is shared by reference with the source, not copied.
		prop.origions = src.origions;
		prop.isOrigionSystemOpen = src.isOrigionSystemOpen;
		return prop;
	}

	/// <summary>
	/// 获取途径："界面编号,途径名|界面编号,途径名"，"-1" 或空为没有；坏的条目跳过
	/// </summary>
	public void InitOrigon(string str)
	{
		List<Origion> list = new List<Origion>();
		// Null or "-1" leave the list empty; pieces with fewer than two fields or a non-integer id
		// are dropped. Example: "3,Shop|x,Bad|7" keeps only the first.
		if (str != null && str != "-1")
		{
			foreach (string one in str.Split('|'))
			{
				string[] parts = one.Split(',');
				if (parts.Length < 2)
				{
					continue;
				}
				try
				{
					Origion origion = new Origion();
					origion.iGuiId = int.Parse(parts[0]);
					origion.strName = parts[1];
					list.Add(origion);
				}
				catch (Exception)
				{
					continue;
				}
			}
		}
		origions = list.ToArray();
		isOrigionSystemOpen = origions.Length > 0;
	}

	/// <summary>
	/// 前往获取：打开第一个不是当前界面的获取途径；没有时提示
	/// </summary>
	/// <param name="gui_id">当前打开的界面编号</param>
	public void HandleToGetProps(int gui_id)
	{
		foreach (Origion origion in origions)
		{
			// Skips origins that point at the open GUI; the open GUI's name is passed to the one
			// opened.
			if (origion.iGuiId != gui_id)
			{
				Control.guiManager.OpenGUIById(origion.iGuiId, null, GUIDef.GetGuiNameById(gui_id));
				return;
			}
		}
		// Reached only when there are no origins or every origin is the current GUI.
		if (origions.Length > 0)
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("{0}可在{1}获得"), strName, origions[0].strName)));
		}
		else
		{
			Control.guiManager.OpenGUI(new TipsInfoGUI(2f, string.Format(S._("{0}暂时没有获取途径"), strName)));
		}
	}
}

/// <summary>
/// 道具的一个获取途径
/// </summary>
public class Origion
{
	public int iGuiId;		//前往的界面编号
	public string strName;	//途径名
}

/// <summary>
/// 军团行动事件（PropsManager.allMilitaryEvents 的值类型）
/// </summary>
public class BaseEvent
{
}
