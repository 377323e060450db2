/*
 * Holds skill configuration records and drives the cooldown overlay drawn over a skill button.
 * SkillStrenData turns a comma-separated use-cost string into a Goods entry, which PropsManager
 * then fills in. SkillMark owns a circular mask material whose _Progress rises from 0 to 1 during
 * cooldown, a highlight sweep played when cooldown ends, and a second mask created on first use
 * for a secondary timer. Update must run every frame to advance these timers, and Draw then
 * renders the active material and a status label.
 */
using UnityEngine;

	/// <summary>
	/// 技能配置信
	/// </summary>
	public class BaseSkill
	{
		public int iSkillId;
		/// <summary>
		/// The name of the string.
		/// </summary>
		public string strName;
		/// <summary>
		/// 图片路径
		/// </summary>
		public string strIcon;

		public string strDownTex;
		public string strUpTex;
		/// <summary>
		/// 技能说明描述
		/// </summary>
		public string strDes;
		/// <summary>
		/// 是否进阶技能
		/// </summary>
		public bool isLevelUpSkill;
		/// <summary>
		/// 技能冷却
		/// </summary>
		public float fColdTime;
	};

	public class SkillStrenData
	{
		public int iSkillId;
		public UpNeed levelUpNeed;	//升级所须
		public Goods useNeed;		//使用所须
		public int iLevel;//等数
		public string strDes;//文字叙述
		public string strNeed;//需求文字叙述
		/// <summary>
		/// Null, empty or "~" input leaves useNeed null. For "1005,3" the id is 1005 and the count
		/// 3, while "1005" alone gives a count of 1. int.Parse throws on a non-numeric part.
		/// </summary>
		public void InitUseGood(string use_good)
		{
			if(use_good == null || use_good == string.Empty || use_good == "~")
				return;
			
			//物品id;id
			string[]strNeedInfo = use_good.Split(',');
			if(strNeedInfo == null || strNeedInfo.Length < 1) return;
			
			useNeed = new Goods();
			useNeed.iPropId = int.Parse(strNeedInfo[0]);
			useNeed.NeedCount=1;
			if(strNeedInfo.Length > 1) {
				useNeed.NeedCount = int.Parse(strNeedInfo[1]);
			}
			PropsManager.GetPropBaseInfo(ref useNeed);			
		}
	}


public class SkillMark
{
	public float fColdDuration;
	public float fColdDownProgress;
	private float fHighLightProgress;
	private bool isColdDown;
	private bool showSecondAttackTime;
	private float fSecAttackDuration;
	private float fSecAttackProgress;
	private bool isHighLight;
	private Material coldMaterial;
	private Material secAttackMaterial;
	private Material highLightMaterial;
	private bool consumeCold;
	/// <summary>
	/// Scratch ratio shared by the cooldown branch and the secondary-timer branch of Update.
	/// </summary>
	private float present;

	public SkillMark(float duration)
	{
		coldMaterial = new Material(Shader.Find("TalraLia/UI Effect/CircleMask"));
		coldMaterial.SetFloat("_Progress", 1f);
		
		highLightMaterial = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
		highLightMaterial.SetFloat("_LightWidth", 0.3f);
		highLightMaterial.SetFloat("_LightPower", 2.5f);
		highLightMaterial.SetFloat("_LightAngel", 0.2f);
		
		// Runs after coldMaterial exists because it writes _Progress. A duration of zero or less
		// makes the skill start ready.
		SetColdTime(duration);
		
	}
	
	public Material MarkMaterial
	{
		get
		{
			if(isHighLight)
				return highLightMaterial;
			else
				return coldMaterial;
		}
	}
	
	/// <summary>
	/// True while the timer runs or while use is blocked by ConsumeCold.
	/// </summary>
	public bool ColdDown{
		get{
			return consumeCold || isColdDown;	
		}
	}
		
	/// <summary>
	/// 设置遮罩颜色
	/// </summary>
	public void SetMarkColor(Color color)
	{
		if(coldMaterial != null)
			coldMaterial.SetColor("_Color", color);
	}

	/// <summary>
	/// 设置遮罩模式
	/// </summary>
	public void SetMode(float model = 0)
	{
		if(coldMaterial != null)
			coldMaterial.SetFloat("_Mode", model);
	}
		
	/// <summary>
	/// 每帧刷新
	/// </summary>
	public void Update()
	{
		// With fColdDuration 4, one second of frames gives present 0.25. At 1 the progress resets
		// to -1, and the highlight starts unless use is blocked, in which case the mask is set to
		// 0.
		if(isColdDown)
		{
			fColdDownProgress += Time.deltaTime;
			present = fColdDownProgress/fColdDuration;
			
			
			coldMaterial.SetFloat("_Progress", present);
			
			if(present >= 1 ){
				fColdDownProgress = -1;
				isColdDown = false;
				if(consumeCold) {
					coldMaterial.SetFloat("_Progress", 0f);
				}
				else {
					isHighLight = true;
					fHighLightProgress = 0;
				}
			}
		}
		else
		{
			if(isHighLight)
			{
				// Multiplying by 5 makes the sweep from 0 to 1 last about 0.2 seconds.
				fHighLightProgress += Time.deltaTime*5;
				highLightMaterial.SetFloat("_LightPos", fHighLightProgress);
				
				if(fHighLightProgress >= 1) isHighLight = false;
			}
			
			// The secondary timer only advances while no cooldown runs, and SetColdTime cancels
			// it.
			if(showSecondAttackTime)
			{
				fSecAttackProgress += Time.deltaTime;
				present = fSecAttackProgress/fSecAttackDuration;
				
				
				secAttackMaterial.SetFloat("_Progress", present);
				
				if(present >= 1 ){
					showSecondAttackTime = false;
				}
			}
		}
		
	}
	/// <summary>
	/// 消耗掉动作按钮的CD
	/// </summary>
	public void ConsumeCold(bool ok) {
		// Repeated values are ignored so the highlight is not replayed. Unblocking outside
		// cooldown restores the mask to 1 and replays the sweep.
		if(consumeCold == ok) return;
		consumeCold = ok;
		if(consumeCold) {
			if(!isColdDown) {
				coldMaterial.SetFloat("_Progress", 0f);
				if(showSecondAttackTime) showSecondAttackTime = false;
			}
		}
		else {
			if(!isColdDown) {
				coldMaterial.SetFloat("_Progress", 1f);
				isHighLight = true;
				fHighLightProgress = 0;
			}
		}
 	}

	/// <summary>
	/// 余下时间
	/// </summary>
	public void SetSecAttackTime(float duration)
	{
		fSecAttackDuration = duration;
		
		// A zero or negative duration hides the secondary mask. Its material is built once, in
		// mode 1, and reused.
		if(fSecAttackDuration > 0) {
			showSecondAttackTime = true;
			fSecAttackProgress = 0;
			
			if(secAttackMaterial == null)
			{
				secAttackMaterial = new  Material (Shader.Find("TalraLia/UI Effect/CircleMask"));
				secAttackMaterial.SetFloat("_Progress", 1f);
				secAttackMaterial.SetFloat("_Mode", 1f);
			}
		}
		else {
			showSecondAttackTime = false;
		}
	}

	/// <summary>
	/// 设置冷却时间
	/// </summary>
	public void SetColdTime(float duration, float progress = 0)
	{
		fColdDuration = duration;
		if(fColdDuration > 0)
		{
			isColdDown = true;
			
			// This lets a cooldown resume part way: duration 10 with progress 4 shows 0.4.
			fColdDownProgress = progress;
			coldMaterial.SetFloat("_Progress", fColdDownProgress/fColdDuration);
			if(showSecondAttackTime)
				showSecondAttackTime = false;
			
		}
		else
		{
			// Cancelling a running cooldown plays the highlight as if it had finished.
			if(isColdDown){
				isColdDown = false;
				isHighLight = true;
				fHighLightProgress = 0;
			}
			fColdDownProgress = -1;
			coldMaterial.SetFloat("_Progress", 1f);
		}
	}
	

	/// <summary>
	/// 绘制遮罩
	/// </summary>
	public void Draw(Rect rect, Texture2D tex,Texture2D sec_attack_tex = null)
	{
		Graphics.DrawTexture(rect, tex, MarkMaterial);
		// The secondary mask is drawn only when a texture is passed. The cooldown label takes
		// priority over the blocked label.
		if(showSecondAttackTime && sec_attack_tex)
			Graphics.DrawTexture(rect, sec_attack_tex, secAttackMaterial);
		
		if(isColdDown){
			MyGUI.Label(rect,S._("技能冷却中"),CommonText.str16middleStyles[7],1f);
		}else if(consumeCold){
			MyGUI.Label(rect,S._("能量不足"),CommonText.str16middleStyles[7],1f);
		}
	}

	/// <summary>
	/// 更改进度
	/// </summary>
	public void SetProgress(float progress)
	{
		// During cooldown the next Update overwrites this value.
		coldMaterial.SetFloat("_Progress", progress);
	}
}	
