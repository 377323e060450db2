/*
 * Plain record of a chapter: id, name, icon path and loaded texture, stars earned and its
 * checkpoint scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chapter
{
    public int iChapterID;//此章节id
    public string strName;//此章节名字
    public string strIcon;//图片地址
    public Texture2D icon;//非持久化
    public int iCurStar;//得到章节所有星
    
    public List<Scene> checkpoints;
}
