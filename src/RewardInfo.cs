/*
 * Rolls random rewards from configuration text. GetAward makes one independent roll per slot: slot
 * i fires when a uniform random value is at most fProbability[i]. That slot's AwardItem then picks
 * one AwardGoods by weight, which is turned into Props. AwardItem parses "id,count,weight" entries
 * when constructed, and InitAwardShow separately builds display copies from a shared lookup table.
 */
using UnityEngine;
using ComponentEngine;
using System.Collections.Generic;
using System;

public class RewardInfo
{
    /// <summary>
    /// 奖励显示
    /// </summary>
    public AwardShow[] allAwardShows;
    /// <summary>
    /// 奖励出现的几率
    /// </summary>
    public float[] fProbability;
    /// <summary>
    /// 可以出现的奖励
    /// </summary>
    public AwardItem[] allAwardItems;

    /// <summary>
    /// 根据几率结果取得随机出来的奖品
    /// </summary>
    /// <returns>The award.</returns>
    public List<Props> GetAward()
    {
        // A null result means there is no probability table. An empty list means slots exist but
        // none fired or yielded goods.
        if (fProbability == null||fProbability.Length<1)
        {
            return null;
        }
        List<Props> allGoods = new List<Props>();
        // The same index reads both arrays, so allAwardItems must be at least as long as
        // fProbability.
        for (int i = 0; i < fProbability.Length; i++)
        {
            if (UnityEngine.Random.value <= fProbability[i])
            {
                AwardGoods awardGoods=allAwardItems[i].GetGoods();
                if (awardGoods == null)
                {
                    continue;
                }
                allGoods.Add(PropsManager.CreateProps(awardGoods.iGoods, awardGoods.iCount));
            }
        }
        return allGoods;
    }
    /// <summary>
    /// 初始化显示数据
    /// </summary>
    /// <param name="show_name">Show_name.</param>
    /// <param name="allShow">All show.</param>
    public void InitAwardShow(string show_name, Dictionary<int, AwardShow> allShow)
    {
        // show_name must not be null, since the Split below sits outside the try. For example,
        // "5,2|9,1" with both ids in allShow gives two shows with counts 2 and 1.
        List<AwardShow> list = new List<AwardShow>();
        string[] tempStrs = show_name.Split(new char[] { '|' });
        if (tempStrs != null&&tempStrs.Length>0)
        {
            for (int i = 0; i < tempStrs.Length; i++)
            {
                string[] temp = tempStrs[i].Split(new char[] { ',' });
                if (temp == null)
                {
                    continue;
                }
                try
                {
                    int show_id = int.Parse(temp[0]);
                    int count = int.Parse(temp[1]);
                    // Unknown ids are dropped silently, while bad numbers are logged and skipped.
                    if (allShow.ContainsKey(show_id))
                    {
                        // A fresh copy keeps the per-entry count off the shared entry in allShow.
                        AwardShow aw=new AwardShow();
                        aw.iLevel=allShow[show_id].iLevel;
                        aw.iQuality=allShow[show_id].iQuality;
                        aw.strName=allShow[show_id].strName;
                        aw.strDes=allShow[show_id].strDes;
                        aw.strIcon=allShow[show_id].strIcon;
                        aw.iCount=count;
                        list.Add(aw);
                    }
                }
                catch (Exception e)
                {
                    Debuger.LogError(e.ToString());
                }
            }
        }
        allAwardShows = list.ToArray();
    }
}
/// <summary>
/// 奖励物品
/// </summary>
public class AwardItem
{
    /// <summary>
    /// The sum of every parsed entry's weight, used as the range of the first draw in GetGoods.
    /// </summary>
    public int iSumWeight;
    public AwardGoods[] allGoods;
    /// <summary>
    /// 初始化奖励物品
    /// </summary>
    public AwardItem(string item)
    {
        if (item == null)
        {
            return;
        }
        string[] allItems = item.Split(new char[] { '|' });
        if (allItems == null||allItems.Length<1)
        {
            return;
        }
        List<AwardGoods> list = new List<AwardGoods>();
        for (int i = 0; i < allItems.Length; i++)
        {
            string[] temp = allItems[i].Split(new char[] { ',' });
            if (temp == null||temp.Length<1)
            {
                continue;
            }
            try
            {
                AwardGoods aw = new AwardGoods();
                // Count and weight default to 1 when omitted. "101|102,3,5" gives 101 x1 with
                // weight 1 and 102 x3 with weight 5, so iSumWeight is 6.
                aw.iGoods =int.Parse(temp[0]);
                aw.iCount=1;
                aw.iWeight=1;
                if (temp.Length > 1)
                {
                    aw.iCount = int.Parse(temp[1]);
                }
                if (temp.Length > 2)
                {
                    aw.iWeight = int.Parse(temp[2]);
                }
                // The weight is added only after all parsing for the entry succeeded, so a failed
                // entry adds nothing.
                iSumWeight += aw.iWeight;
                list.Add(aw);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }
        allGoods = list.ToArray();
    }

    public AwardGoods GetGoods()
    {
        if (allGoods == null)
        {
            return null;
        }
        // Draws a value in [0, weight) and returns the first entry whose weight exceeds it. On a
        // miss, it subtracts that entry's weight and draws again over the smaller range. With
        // weights 3 and 1, a value of 3 misses the first entry, weight drops to 1, the redraw is
        // 0, and the second entry is returned.
        int weight = iSumWeight;
        int value = UnityEngine.Random.Range(0, weight);
        for (int i = 0; i < allGoods.Length; i++)
        {
            if (value < allGoods[i].iWeight)
            {
                return allGoods[i];
            }
            else
            {
                weight -= allGoods[i].iWeight;
                value = UnityEngine.Random.Range(0, weight);
            }
        }
        // Reached when allGoods is empty or no entry matched; GetAward then skips the slot.
        return null;
    }
}
public class AwardGoods
{
    public int iGoods;
    public int iCount;
    public int iWeight;
}
public class AwardShow
{
    public int iShowId;
    public string strName;
    public string strIcon;
    public int iQuality;
    public string strDes;
    public int iLevel;

    public Texture2D icon;
    public int iCount;
}
