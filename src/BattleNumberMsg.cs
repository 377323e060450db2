/*
 * Shows the combo count as image digits plus a label texture. ModifyValue sets the value and pops
 * the scale to 1.5. Each Action call shrinks the scale back toward 1, and Draw renders the number
 * at the current scale.
 */
using UnityEngine;

/// <summary>
/// 连击数：数字变化时放大再缩回，值为 0 时不显示
/// </summary>
public class BattleNumberMsg
{
	private const float POP_SCALE = 1.5f;	//数字变化时的放大倍数
	private const float POP_SPEED = 3f;		//每秒缩回的倍数

	private Rect numberRect;
	private Rect labelRect;
	private Texture2D labelTex;
	private int iValue = 0;
	private float fScale = 1f;

	public BattleNumberMsg(Rect number_rect, Rect label_rect, Texture2D label_tex)
	{
		numberRect = number_rect;
		labelRect = label_rect;
		labelTex = label_tex;
	}

	public void ModifyValue(int value)
	{
		iValue = value;
		fScale = POP_SCALE;
	}

	public void Action()
	{
		if (fScale > 1f)
		{
			// The scale falls 3 per second and is floored at 1; from 1.5 it takes about 0.17 s,
			// roughly 10 calls at 60 fps.
			fScale = Mathf.Max(1f, fScale - Time.deltaTime * POP_SPEED);
		}
	}

	public void Draw()
	{
		// Zero or negative values hide both the digits and the label.
		if (iValue <= 0)
		{
			return;
		}
		Graphics.DrawBattleNumber(iValue, fScale, numberRect.x, numberRect.y, numberRect.width, numberRect.height, CommonTexture2.NumberStyle11);
		GUI.DrawTexture(labelRect, labelTex);
	}

	//图片属于界面布局，由布局释放
	public void Free()
	{
		labelTex = null;
	}
}
