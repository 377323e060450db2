/*
 * Holds one login reward entry. InitGoods parses a text list into the goods array, and the other
 * methods walk that array, passing each entry to its own Goods methods to grant it or to load or
 * release its icon. Each of these methods checks goods for null first, so calling them before
 * InitGoods does nothing.
 */
using UnityEngine;
using ComponentEngine;
using System.Collections.Generic;
using System;

public class LoginReward
{
    public int iDay;
    public Goods[] goods;
    public bool isProps;//当前对象是物品还是时装，时装：false 物品：true
    public void HandleGetProps()
    {
        if(goods!=null)
        {
            // One array is shared by reference across every HandleGetGoods call, so each call sees
            // what earlier calls left in it.
            Props[] tempProps=null;
            for(int i=0;i<goods.Length;i++)
            {
                goods[i].HandleGetGoods(ref tempProps);
            }
        }
    }
    /// <summary>
    /// 初始化物品
    /// </summary>
    /// <param name="good"></param>
    public void InitGoods(string good)
    {
        if (good == null)
        {
            return;
        }
        // Entries are split by '|' and each entry is "id,count", so "3,50|2001,1" yields two
        // goods.
        string[] temp = good.Split(new char[] { '|'});
        if (temp == null || temp.Length < 1)
        {
            return;
        }
        List<Goods> tempList = new List<Goods>();
        string propName = string.Empty;
        foreach (var v in temp)
        {
                try
                {
                    string[] goodData = v.Split(new char[] { ',' });
                    Goods gd = new Goods();
                    gd.iPropId = int.Parse(goodData[0]);
                    // Ids of zero or below are skipped and never reach the goods array.
                    if (gd.iPropId <= 0)
                    {
                       continue;
                    }                        
                    // A missing count throws here, and the empty catch drops the whole entry.
                    gd.NeedCount = int.Parse(goodData[1]);
                    PropsManager.GetPropBaseInfo(ref gd);
                    tempList.Add(gd);
                    if (propName != string.Empty)
                    {
                        propName += "\n";
                    }
                    if (gd.iPropId < 10)
                    {
                        propName += string.Format("{0}X{1}", gd.strName, gd.NeedCount);
                    }
                    else if (gd.iPropId < 1000)
                    {
                        propName += string.Format("{0}", gd.strName);
                    }
                    else
                    {
                        propName += string.Format(S._("{0}个{1}"), gd.NeedCount, gd.strName);
                    }
                }
                catch (Exception e)
                {
                    
                }
        }
        // This replaces goods even when every entry was dropped, leaving an empty array. A null
        // input returns earlier and keeps the old goods.
        goods = tempList.ToArray();
    }
    /// <summary>
    /// 加载图标
    /// </summary>
    public void LoadIcon()
    {
        if (goods != null)
        {
        for (int i = 0; i < goods.Length; i++)
        {
            goods[i].LoadIcon(false);
        }
            
        }
    }
    /// <summary>
    /// 释放图标
    /// </summary>
    public void FreeIcon()
    {
        if (goods != null)
        {
        for (int i = 0; i < goods.Length; i++)
        {
            // This is the same call as LoadIcon, but with true instead of false.
            goods[i].LoadIcon(true);
        }
            
        }
    }
}
