/*
 * Turns a spawn record of identity, appearance, visual-effect ids and combat stats into a live
 * scene unit once its character model has loaded. OnCharacterLoad orients the model, then branches
 * on bigType. Each branch sets the tag and layer, builds a DomeUnitCore, adds a
 * CombatPartComponent and copies this record into the unit through SetUnitData. Most branches also
 * add skills through InitSkillData, then register the unit with the scene and the fight manager
 * and set its HP bar textures. The static needFindMaster map carries units waiting for a master's
 * name across loads. The model is scaled for every type, and a record flagged dead turns into a
 * death action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

/// <summary>
/// Spawn record for combat-capable units, read by OnCharacterLoad; fields set on it before loading
/// are what SetUnitData copies onto the built unit.
/// </summary>
public class MilitaryBornSync : BornSync
{
	#region 成员变量
	/// <summary>
	/// 数据ID
	/// </summary>
	public int iBaseId;
	/// <summary>
	/// 主人ID
	/// </summary>
	public int iMaster;
	/// <summary>
	/// 单位等级
	/// </summary>
	public int iLevel;

    /// <summary>
    /// Copied unchanged into unit.iTeamId by SetUnitData; -1 is the value when the record sets no
    /// team.
    /// </summary>
    public long iTeamId = -1;
	/// <summary>
	/// 头像
	/// </summary>
	public string strIcon;
    /// <summary>
    /// 事件名
    /// </summary>
    public string eventName = "";
    /// <summary>
    /// Compared with the local player unit's bCamp to pick the hostile or friendly HP bar texture,
    /// and copied into unit.bCamp.
    /// </summary>
    public Int16 iCamp;
	/// <summary>
	/// 职业
	/// </summary>
	public int bProfession = 3;//合法的ID，从1开始

	/// <summary>
	/// 模型比例
	/// </summary>
	public float fSize = 1.0f;

	/// <summary>
	/// 受击圆柱半径
	/// </summary>
	public float fFigureRadius = 0.5f;

	/// <summary>
	/// 真实比例
	/// </summary>
	public float fRealScale = 1.0f;

	/// <summary>
	/// 视觉比例
	/// </summary>
	public float fVisualScale = 1.0f;
	/// <summary>
	/// 脖子骨骼挂武器标记
	/// </summary>
	public string strWeaponFlag = "-1";

    /// <summary>
    /// 警戒范围
    /// </summary>
    public float fAlbertRange = 10.0f;

    /// <summary>
    /// 巡逻路线
    /// </summary>
    public Vector3[] patrols = null;
    /// <summary>
    /// 技能组
    /// </summary>
    public int[] skills = null;

    /// <summary>
    /// 是否是初生出场
    /// </summary>
    public bool IsNewBorn = true;
#endregion

#region 角色属性

	/// <summary>
/// 受击视效
/// </summary>
    public int idamageVisual = -1;
/// <summary>
/// 死亡视效
/// </summary>
    public int iDeathVisual = -1;

    public bool isSetLocalPlayerData = false;

    /// <summary>
	/// 击晕视效ID
	/// </summary>
	public int iBlindVisual;
	/// <summary>
	/// 出生视效ID
	/// </summary>
	public int iBornVisual;
	/// <summary>
	/// 出生动作ID
	/// </summary>
	public int iBornAction;
	/// <summary>
	/// 受击视效ID
	/// </summary>
	public int iHitVisual;
	/// <summary>
	/// 普通死亡视效ID
	/// </summary>
	public int iNormalDeathVisual;
	/// <summary>
	/// 暴击死亡视效ID
	/// </summary>
	public int iCritDeathVisual;
	/// <summary>
	/// 是否死亡
	/// </summary>
	public bool IsDead = false;

	#region 战斗属性
	/// <summary>
	/// 最大HP
	/// </summary>
	public int iMaxHp;
	/// <summary>
	/// 当前HP，-1表示满血
	/// </summary>
	public int iCurrHp = -1;
	/// <summary>
	/// 最大能量
	/// </summary>
	public int iMaxEnergy;
	/// <summary>
	/// HP恢复
	/// </summary>
	public int fRecoveryHp;
	/// <summary>
	/// 能量恢复
	/// </summary>
	public int fRecoveryEnergy;
	/// <summary>
	/// 攻击
	/// </summary>
	public int iAttack;
	/// <summary>
	/// 防御
	/// </summary>
	public int iDefense;
	/// <summary>
	/// 间隔
	/// </summary>
	public int fAttackInterval;
	/// <summary>
	/// 行动速度
	/// </summary>
	public int fMoveSpeed;
	/// <summary>
	/// 破防
	/// </summary>
	public int iPoFang;
	/// <summary>
	/// 命中
	/// </summary>
	public int iHit;
	/// <summary>
	/// 闪避
	/// </summary>
	public int iDodge;
	/// <summary>
	/// 暴击
	/// </summary>
	public int iCrit;
	/// <summary>
	/// 攻击吸血
	/// </summary>
	public int fAttackRecHp;
	/// <summary>
	/// 攻击回蓝
	/// </summary>
	public int fAttackRecEnergy;
	/// <summary>
	/// 技能冷却时间,0值表示不能释放技能
	/// </summary>
	public int fZeroSkillCold;
	/// <summary>
	/// 韧性
	/// </summary>
	public int iTenacity;
	/// <summary>
	/// 暴击伤害比例
	/// </summary>
	public int fCritHurtRate;
	/// <summary>
	/// 技能冷却减少比例
	/// </summary>
	public int fReduceSkillCold;
	/// <summary>
	/// 伤害提高比例
	/// </summary>
	public int fHarmAddRate;
	/// <summary>
	/// 伤害减少比例
	/// </summary>
	public int fHarmRedRate;

    /// <summary>
    /// 普通攻击升级经验
    /// </summary>
    public int iUpdateExperience;

	/// <summary>
	/// 最大护甲
	/// </summary>
	public int iMaxArmor;
	/// <summary>
	/// 护甲恢复
	/// </summary>
	public float fArmorRecovery;
	/// <summary>
	/// 触发闪避等级值
	/// </summary>
	public int iDodgeNeed;
	/// <summary>
	/// 触发暴击等级值
	/// </summary>
	public int iCritNeed;
	/// <summary>
	/// 触发破防等级值
	/// </summary>
	public int iDefenseNeed;
	/// <summary>
	/// 警戒距离
	/// </summary>
	public float fAlertRange;
	/// <summary>
	/// 追击最大距离
	/// </summary>
	public float fChaseRange;
	#endregion
	#region 外观部分

	/// <summary>
	/// Boss Icon标识
	/// </summary>
	public byte bProfessionCamp;
	/// <summary>
	/// 称谓
	/// </summary>
	public string strCampDuty;
	/// <summary>
	/// 最终武器名
	/// </summary>
	public string strMagicWeaponModel;
	/// <summary>
	/// 武器等级
	/// </summary>
	public Int16 sMagicWeaponLevel;
	/// <summary>
	/// VIP等级
	/// </summary>
	public byte bVipLevel;
	/// <summary>
	/// Gui别信息
	/// </summary>
	public long lGuildId;
	/// <summary>
	/// Guild name and duty are copied as-is into the unit by SetUnitData and are not read anywhere
	/// else here.
	/// </summary>
	public string strGuildName;
	public string strGuildDuty;
	//0:没有军团，1：禁军，
	public int iGuildFlag;
	//军团旗帜资源Id
	public string strGuildFlagIcon;

	/// <summary>
	/// 称号
	/// </summary>
	public string[] strTitleName;

	/// <summary>
	/// 称号Icon
	/// </summary>
	public string[] strTitleIcon;


	/// <summary>
	/// Npc 头上对话
	/// </summary>
	public string talk;

	/// <summary>
	/// 模型上的功能
	/// </summary>
	public string function;

	/// <summary>
	/// 功能共存的时候 用“|”连接
	/// </summary>
	public string func_flags;

	//怪物的AI脚本

	public string strAiScript = "PlayerAi.ai";

    /// <summary>
    /// 是否是普通精灵
    /// </summary>
    public bool isNormalPet = true;
    /// <summary>
    /// 是否是试用
    /// </summary>
    public bool isTryUse = false;

    /// <summary>
    /// 血条上面是否显示名字
    /// NPC name == ""
    /// </summary>
    public bool isShowName = true;
    #endregion
#endregion

	/// <summary>
	/// Receives the instantiated model and builds the unit for it. ENpc and unrecognised types
	/// build nothing, so unit stays null. For those the model is still renamed, oriented and
	/// scaled, but the closing death step is skipped.
	/// </summary>
	public override void OnCharacterLoad (UnityEngine.GameObject character)
	{
			
		// Names the object from name and real id, e.g. strName "Guard" with iRealId 42 gives
		// "Guard_42".
		character.name = string.Format ("{0}_{1}", strName, iRealId);

		// bornDir holds either a forward direction vector or a set of Euler angles, and
		// isEulerAngles says which one.
		if (!isEulerAngles) {
			character.transform.forward = this.bornDir;

		} else {
			character.transform.eulerAngles = this.bornDir;
		}

		// Declared before the switch so the IsDead check after it can see the unit built by any
		// branch; statueBase is filled only by the tower and statue branches.
		ComponentEngine.DomeUnitCore unit = null;
        StatueBaseComponent statueBase = null;
		switch (this.bigType) {
		case ComponentEngine.EUnitType.EPlayer:
			case ComponentEngine.EUnitType.EVirtualPlayer :

                    // A full combat unit is built only inside a dungeon. Otherwise the model
                    // becomes PlayerManager.playerGameObject with an IdleSwitch driven by the
                    // current weapon flag, the joystick is turned off and no unit exists.
                    if (PlayerManager.IsInFuben) {
                            Layers.SetLayer (character, 8);
                            character.tag = "Player";

                            //创建单位

                            unit = ComponentEngine.DomeUnitBuilder.BuildUnit (this.iRealId, this.iBaseId, this.bigType, this.iCamp, character, 0);


                            //数据添加
                            unit.AddComponent<ComponentEngine.CombatPartComponent>();


                            unit.isShowHp = false;
                            unit.isShowName = false;
                            // Runs after the CombatPartComponent is added because SetUnitData
                            // writes every stat through unit.CombatPart; InitComponent follows it.
                            MilitaryBornSync.SetUnitData (ref unit, this);

                            unit.InitComponent ();

                            ComponentEngine.DomeSceneCore.Instance.AddUnit (unit);
                            unit.Controller.slopeLimit = 60;

                            // Only the local player gets scene streaming, the HP-change delegate,
                            // camera and joystick binding, and the PlayerManager globals; other
                            // players in the dungeon skip this block.
                            if (this.iRealId == SceneManager.sceneCore.LocalPlayerId) {
						//对本地玩家的数据进行设置
                                    if (Control.current_scene_info) {
                                            // Guarded because the current scene info object may be
                                            // absent; scene loading is then not anchored to the
                                            // player.
                                            Control.current_scene_info.SetScene (character.transform, SceneLoadMode.BaseArea, 150);
                                        }
					
                                    // Overrides the AI script SetUnitData already copied, using
                                    // the model name, e.g. model "hero01" gives "hero01.ai".
                                    unit.strAiScript = string.Format ("{0}.ai",strModelName);
			   	
					//本地玩家HP变更的事件注册
                                    unit.CombatPart.CombatAttrChangeDelegate = new UnitCombatAttrChangeDelegate (Control.sceneManager.UnitHpChangeDelegate);
					//场景相机跟随本地玩家
                                    Control.inputManager.SetJoystickObject (true);
                                    Control.sceneManager.SetCameraTarget (character.transform);
                                    PlayerManager.playerGameObject = character;
			
                                    PlayerManager.playerPos = unit.GetComponent<ComponentEngine.PositionComponent> ();
                                    // These PlayerManager globals are assigned only after
                                    // SetUnitData has run, which is why SetUnitData builds the
                                    // local player's name colour without reading
                                    // PlayerManager.playerState.
                                    PlayerManager.playerState = unit;
                                    PlayerManager.playerFightAttr = unit.CombatPart;
			
                                    Control.playerManager.InitFightSkillData ();
                                    Control.assetManager.FinishLoadLocalPlayer ();

                                    SceneManager.sceneCore.unitDisplayManager.SetViewer (character.transform);
                                }
                            // Every dungeon player unit, local or remote, is added to the fight
                            // manager's actor list.
                            DomeSceneCore.fightManager.Actors.AddLast (unit);
                            // If a unit is waiting in needFindMaster under this player's id, its
                            // drawn master name becomes this player's name. The entry is then
                            // removed so the lookup happens once.
                            if (MilitaryBornSync.needFindMaster.ContainsKey (iRealId)) {
				MilitaryBornSync.needFindMaster[iRealId].Draw.ModifyMasterName(strName);
				MilitaryBornSync.needFindMaster.Remove(iRealId);
			    }

                            // Textures 0 and 3 are always used; the middle one is texture 1 for a
                            // camp other than the local player's and texture 2 for the same camp.
                            unit.Draw.SetTexture (CommonTexture2.militaryHpTexture [0], 
			                     this.iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ? CommonTexture2.militaryHpTexture [1] : CommonTexture2.militaryHpTexture [2],
			                     CommonTexture2.militaryHpTexture [3]);

					// Snaps to terrain after the unit is built, because the player variant needs
					// unit.RealScale; the monster and pet branches snap before building with no
					// scale.
					Utils.GetTerrainPos (ref bornPos, unit.RealScale, EUnitType.EPlayer);
				character.transform.position = bornPos;

                    } else {

                            PlayerManager.playerGameObject = character;
                            IdleSwitch idle = character.AddComponent<IdleSwitch> ();
                            idle.Init (PlayerManager.CurrWeaponFlag);

            
                            Control.inputManager.SetJoystickObject (false);
                            Control.assetManager.FinishLoadLocalPlayer ();
                        }




			break;
		

		case ComponentEngine.EUnitType.EMonster:

			character.tag = "Monster";
			// Bosses and big bosses get their own monster layer; all other monsters go on layer 10.
			if (this.smallType == (int)EMonsterType.EBoss || this.smallType == (int)EMonsterType.EBigBoss) {
				Layers.SetLayer (character, Layers.LAYER_NB_MONSTER);
			} else {
				Layers.SetLayer (character, 10);
			}
			// Monsters are placed on the terrain before their unit exists, using the overload
			// without a scale.
			Utils.GetTerrainPos (ref bornPos);

			character.transform.position = bornPos;
			// Looks for the Animation on the root first, then in children. AlwaysAnimate keeps it
			// playing even when the model is off screen.
			UnityEngine.Animation anim = character.GetComponent<UnityEngine.Animation> ();
			if (!anim) {
				anim = character.GetComponentInChildren<UnityEngine.Animation>();
			}
			if (anim) {
				anim.cullingType = AnimationCullingType.AlwaysAnimate;
			}
			//创建单位
			unit = ComponentEngine.DomeUnitBuilder.BuildMonsterUnit (this.iRealId, this.bigType, this.iCamp, character,this.smallType);

			//数据添加
			unit.AddComponent<ComponentEngine.CombatPartComponent> ();
			
			MilitaryBornSync.SetUnitData (ref unit, this);

            // Monsters, towers and pets get skills from the skills array; players and statues do
            // not.
            MilitaryBornSync.InitSkillData(ref unit, this);

            unit.isShowName = false;
            // Names are hidden for all monsters, and the HP bar is shown only when the small type
            // is elite.
            unit.isShowHp = unit.iSmallType == (int)EMonsterType.EElite;
				
			unit.InitComponent ();
		        unit.Controller.slopeLimit = 60;
			
			ComponentEngine.DomeSceneCore.Instance.AddUnit (unit);
				
                    // A skin texture is applied only when strSkinTex is non-null, non-empty and
                    // not the literal text "null".
                    if (this.strSkinTex != null && this.strSkinTex != string.Empty && this.strSkinTex != "null") {
                            UnityEngine.Texture2D tex_2d = Resource.GetIcon (this.strSkinTex, 60, 60, false, false);


                            Utils.ChangeSkinTexture (character, tex_2d);

                        }
                    // A boss plays boss music in checkpoint scenes; special monsters and the
                    // rest get different position marker textures.
                    if (smallType == (int)EMonsterType.EBoss) {
                            if (DomeSceneCore.Instance.eSceneType == ESceneType.ECheckpoint) {
                                    Control.audioManager.PlayMusic (EMUSIC_TYPE.EMUSIC_BOSS);
                                }
                            // Curr_Boss_Unit is set only when the scene's own small type is a boss
                            // checkpoint; bosses get no position marker.
                            if (DomeSceneCore.Instance.bSmallType == (byte)CheckpointType.EBoss) {
                                    Control.sceneManager.Curr_Boss_Unit = unit;
                                }
                        } else if (smallType == (int)EMonsterType.ESpecial) {
                            // Special monsters use marker textures 1 and 2; every other non-boss
                            // monster uses texture 0 and passes null for the second.
                            unit.AddComponent<PosSignComponent>().Init (CommonTexture2.monsterFlagTexture [1],CommonTexture2.monsterFlagTexture[2]);
                        } else {
                            unit.AddComponent<PosSignComponent>().Init (CommonTexture2.monsterFlagTexture [0], null);
			}

			// The skin shader is swapped before the skin colour is applied.
			Utils.ChangeActorSkinShader(character);
			Utils.ChangeSkinColor (character, this.skinColor);
			ComponentEngine.DomeSceneCore.fightManager.Actors.AddLast (unit);
			Control.sceneManager.RegisterMonster (unit.iRealId,this.smallType,1);
            unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[0], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ? CommonTexture2.militaryHpTexture[1] : CommonTexture2.militaryHpTexture[2],
                                 CommonTexture2.militaryHpTexture[3]);
            // AI starts only after the unit is added to the scene, the fight manager and the
            // monster registry.
            unit.CheckStartAi();

			//默认播放出生动作，不然前面的指针站的不稳。

			unit.Action.PlaySpecifiedAnimation ("chusheng", 0, false, 1.0f, null);
            
	

			break;
		
		
		// Towers share layer 17 with statues and are built with small type 0, whatever smallType
		// holds.
		case ComponentEngine.EUnitType.ETower:

				character.tag = "Tower";
				Layers.SetLayer (character, 17);
                    unit = ComponentEngine.DomeUnitBuilder.BuildMonsterUnit (this.iRealId, this.bigType, this.iCamp, character, 0);

			
                    unit.AddComponent<ComponentEngine.CombatPartComponent> ();


                    MilitaryBornSync.SetUnitData (ref unit, this);
                    MilitaryBornSync.InitSkillData(ref unit, this);
                    // Tower name visibility follows this record's isShowName, while the HP bar is
                    // always on.
                    unit.isShowName = isShowName;
                    unit.isShowHp = true;

                    unit.InitComponent ();
                    DomeSceneCore.Instance.AddUnit (unit);
                    // Towers use HP bar textures 4, 5 and 6 in place of 0, 1 and 2, and share
                    // texture 3 with other units.
                    unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[4], this.iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ? CommonTexture2.militaryHpTexture[5] : CommonTexture2.militaryHpTexture[6],
                                         CommonTexture2.militaryHpTexture[3]);

                    // A model whose name contains "fangyuta" gets a statue base model; any other
                    // tower gets a StatusComponent bound to its transform.
                    if (strModelName.Contains ("fangyuta")) {
                            statueBase = unit.AddComponent<StatueBaseComponent>();
                            statueBase.SetModel("cj_fangyuta_dizuo", false);
                        } else {
                            unit.AddComponent<StatusComponent> ().Init (character.transform);
                        }
				
                    // Towers report HP changes through the same scene manager delegate as the
                    // local player, and they are also registered below for tower HP changes.
                    unit.CombatPart.CombatAttrChangeDelegate = new UnitCombatAttrChangeDelegate (Control.sceneManager.UnitHpChangeDelegate);
                    DomeSceneCore.fightManager.Actors.AddLast (unit);
                    // Snapping uses the tower variant and RealScale, so it comes after the unit is
                    // built.
                    Utils.GetTerrainPos (ref bornPos, unit.RealScale,EUnitType.ETower);
                    character.transform.position = bornPos;


            unit.CheckStartAi();
                    unit.Action.PlaySpecifiedAnimation ("chusheng", 0, false, 1.0f, null);

                    //注册塔的血条变换方法
                    Control.sceneManager.AddTowerHpChangeDelegate (unit.CombatPart);


                break;
			
		// Pets do not set name or HP visibility and are not added to the fight manager's actor
		// list. They are added to the scene only at the end, after PetManager.InitBattlePet.
		case ComponentEngine.EUnitType.EPet:
			
			character.tag = "Daemon";
			Layers.SetLayer (character, 16);

				Utils.GetTerrainPos (ref bornPos);
				character.transform.position = bornPos;
				//创建单位
				UnityEngine.Animation anim1 = character.GetComponent<UnityEngine.Animation> ();
				if (!anim1) {
					anim1 = character.GetComponentInChildren<UnityEngine.Animation>();
				}
				if (anim1) {
					anim1.cullingType = AnimationCullingType.AlwaysAnimate;
				}
				unit = ComponentEngine.DomeUnitBuilder.BuildMonsterUnit (this.iRealId, this.bigType, this.iCamp, character,smallType);
			
			//数据添加
			unit.AddComponent<ComponentEngine.CombatPartComponent> ();
				MilitaryBornSync.SetUnitData (ref unit, this);
				MilitaryBornSync.InitSkillData(ref unit, this);
				unit.InitComponent ();
				unit.Controller.slopeLimit = 60;

                    if (this.strSkinTex != null && this.strSkinTex != string.Empty && this.strSkinTex != "null") {
                            UnityEngine.Texture2D tex_2d = Resource.GetIcon (this.strSkinTex, 60, 60, false, false);


                            Utils.ChangeSkinTexture (character, tex_2d);

		}
			Utils.ChangeActorSkinShader(character);
			Utils.ChangeSkinColor (character, this.skinColor);

			// The birth animation plays only for a fresh spawn; SetUnitData likewise plays the
			// birth visual effect only when IsNewBorn is set.
			if (IsNewBorn) {
				//默认播放出生动作，不然前面的指针站的不稳。
				unit.Action.PlaySpecifiedAnimation ("chusheng", 0, false, 1.0f, null);
			}
			

		
				

			// Hands the unit to the pet manager with its small type and whether it is a trial pet.
			PetManager.InitBattlePet (unit,smallType,isTryUse);
            
            unit.Draw.SetTexture(CommonTexture2.militaryHpTexture[0], iCamp != DomeSceneCore.Instance.LocalPlayerUnit.bCamp ? CommonTexture2.militaryHpTexture[1] : CommonTexture2.militaryHpTexture[2],
                                 CommonTexture2.militaryHpTexture[3]);

            ComponentEngine.DomeSceneCore.Instance.AddUnit (unit);

			
			break;
			
		// NPCs build no unit here.
		case ComponentEngine.EUnitType.ENpc:
			break;
		case ComponentEngine.EUnitType.EStatue:
			character.tag = "Tower";
			// Only the root object's layer is assigned, whereas the other branches go through
			// Layers.SetLayer.
			character.layer = 17;
			Utils.GetTerrainPos (ref bornPos);
				character.transform.position = bornPos;
			// Doubles the statue model's scale; the fSize zoom after the switch is applied on top
			// of this.
			character.transform.localScale = Vector3.one * 2;
			//透明贴图
                    Texture2D tex = Resource.GetIcon ("gw_diaoxiang", 1, 1, true, true);


                    // Every material on every renderer gets the loaded texture. Particle renderers
                    // also have emission turned off. Nothing changes if the texture fails to load.
                    if (tex) {
                            Renderer[] render = character.GetComponentsInChildren<Renderer> ();
                            if (render != null && render.Length > 0) {
                                    ParticleSystem ps = null;
                                    for (int i = 0; i < render.Length; i++) {
                                            // Renderer.materials returns instances owned by that
                                            // renderer, so the swap affects only this model.
                                            for (int j = 0; j < render[i].materials.Length; ++j) {
                                                    render [i].materials [j].mainTexture = tex;
                                                }
                                            if (render [i] is ParticleSystemRenderer) {
                                                    ps = render [i].gameObject.GetComponent<ParticleSystem> ();
                                                    if (ps != null) {
                                                            ps.enableEmission = false;
                                                        }
                                                    ps = null;
                                                }
                                        }
                                }
                        }

                    // Statues get no skills, AI start or HP bar textures. They receive a base
                    // model through StatueBaseComponent and join the fight manager's actor list.
                    unit = ComponentEngine.DomeUnitBuilder.BuildMonsterUnit (this.iRealId, this.bigType, this.iCamp, character, 0);

			
                    unit.AddComponent<ComponentEngine.CombatPartComponent> ();


                    MilitaryBornSync.SetUnitData (ref unit, this);
                    unit.InitComponent ();
                    DomeSceneCore.Instance.AddUnit (unit);

                    statueBase = unit.AddComponent<StatueBaseComponent>();
                    statueBase.SetModel("cj_diaoxiangtaizi", true);

                    DomeSceneCore.fightManager.Actors.AddLast (unit);

				
			break;

		default:
			
			break;
		}

        // Applied to every bigType, including branches that built no unit.
        Utils.ZoomGameObject(character.transform,fSize);

 
        // A record flagged dead is turned into a death action stamped with the current self frame
        // number, so the unit enters the scene already dead.
        if (IsDead && unit != null) {
                FrameDeathSync death = new FrameDeathSync (unit.iRealId, (uint)(SceneManager.sceneCore.iCurrSelfFrameNumber));
                unit.DoAction (death, SceneManager.sceneCore);
            }

	}

        /// <summary>
        /// Static and shared by all records, keyed by the master's real id; OnCharacterLoad reads
        /// and removes entries when a player unit with that id loads.
        /// </summary>
        public static Dictionary<int, DomeUnitCore> needFindMaster = new Dictionary<int, DomeUnitCore> ();

	/// <summary>
	/// Copies the record onto the unit. It first sets identity, appearance, guild and title fields,
	/// then resolves effect ids through the skill manager and sets wing, name colour and status
	/// visuals. Last come combat stats: base values from the record, then runtime values copied
	/// from the base ones. It needs unit.CombatPart, unit.Action and, for non-local units,
	/// PlayerManager.playerState to exist.
	/// </summary>
	public static void SetUnitData (ref DomeUnitCore unit, MilitaryBornSync data)
        {
            unit.iRealId = data.iRealId;
        unit.iTeamId = data.iTeamId;
            unit.strAiScript = data.strAiScript;
            unit.strIcon=data.strIcon;
            unit.uType = data.bigType;
            unit.bCamp=data.iCamp;
            unit.iBaseId=data.iBaseId;
            unit.iMasterRefId=data.iMaster;
            unit.originPos=data.bornPos;
            unit.originFacing=data.bornDir;
            unit.strName=data.strName;
            unit.iLevel=data.iLevel;
            unit.strModel=data.strModelName;
            unit.strPhoto = data.strIcon;
            unit.isVisible=true;
            unit.fBodyScale = data.fSize;
            unit.bProfession = data.bProfession;
            unit.iSmallType=data.smallType;
            unit.bProfessionCamp=data.bProfessionCamp;
            unit.strCampDuty=data.strCampDuty;
            unit.strMagicWeaponModel=data.strMagicWeaponModel;
            unit.sMagicWeaponLevel=data.sMagicWeaponLevel;
            unit.bVipLevel=data.bVipLevel;
            unit.elements = data.elements;
            unit.lGuildId=data.lGuildId;
            unit.strGuildName=data.strGuildName;
            unit.strGuildDuty=data.strGuildDuty;
            unit.iGuildFlag=data.iGuildFlag;
            unit.strGuildFlagIcon=data.strGuildFlagIcon;
            unit.skinColor=data.skinColor;
            unit.strSkinTex=data.strSkinTex;

            unit.strTitleIcon=data.strTitleIcon;
            unit.strTitleName=data.strTitleName;

            // Visual ids in the record are mapped through GetVisualEffect before being stored; the
            // birth action id is copied unmapped.
            unit.iBlindVisual = Control.skillManager.GetVisualEffect(data.iBlindVisual);
            unit.iBornAction = data.iBornAction;
            unit.iBornAction = data.iBornAction;
            unit.iBornVisual = Control.skillManager.GetVisualEffect(data.iBornVisual);
            unit.iHitVisual = Control.skillManager.GetVisualEffect(data.iHitVisual);
            unit.iNormalDeathVisual = Control.skillManager.GetVisualEffect(data.iNormalDeathVisual);
            unit.iCritDeathVisual = Control.skillManager.GetVisualEffect(data.iCritDeathVisual);


            unit.isNormalPet = data.isNormalPet;

            unit.patrols = data.patrols;
            unit.strWeaponFlag = data.strWeaponFlag;
			//处理翅膀特效播放
			if(unit.elements != null && unit.elements.ContainsKey("cb") && unit.elements["cb"].strAssetBundleName != string.Empty)
			{
				string flagName = string.Format("{0}(Clone)",unit.elements["cb"].strAssetBundleName);
				unit.SetWingStatus(Utils.GetBodyBone(unit.BaseGameObject,flagName));
			}
			
			// The local player's colour is built with true and 0 in place of the camp test, so it
			// does not read PlayerManager.playerState.
			if(unit.iRealId == SceneManager.sceneCore.LocalPlayerId){
				unit.myNameColor = Utils.GetNameColor(unit.iRealId == SceneManager.sceneCore.LocalPlayerId, unit.uType, (EMonsterType)unit.iSmallType, true ,0);
			}
			else{
				unit.myNameColor = Utils.GetNameColor(unit.iRealId == SceneManager.sceneCore.LocalPlayerId, unit.uType, (EMonsterType)unit.iSmallType, unit.bCamp == PlayerManager.playerState.bCamp, unit.bCamp);
			}

			//加载完成时还原被击与死亡视效
			if(unit.Status != null)
			{
				// Only positive ids are restored, so the default -1 on both visual fields leaves
				// the status visuals untouched.
				if(data.iDeathVisual > 0)
					unit.Status.SetDeathVisual(Control.skillManager.GetVisualEffect(data.iDeathVisual));
				if(data.idamageVisual > 0)
					unit.Status.SetDamageVisual(Control.skillManager.GetVisualEffect(data.idamageVisual));
			}
			
			
			//闪光弹视效处理，技能视效统一使用VisualManager
			VisualManager.Instance.PlayEffectBundle(unit.Transform, unit.Action.Bones, unit.iBlindVisual, VisualType.EOther, unit.Controller != null ? unit.RealScale : 1);
			//出生视效统一使用VisualManager
			if (data.IsNewBorn)
				VisualManager.Instance.PlayEffectBundle (unit.Transform, unit.Action.Bones, unit.iBornVisual, VisualType.EOther, unit.Controller != null ? unit.RealScale : 1);

			//战斗属性设置
			CombatPartComponent attr = unit.CombatPart;
			// Base values come straight from the record; the runtime values below are copied from
			// these bases, so the unit starts with no modifiers applied.
			attr.iBaseHp = data.iMaxHp;
			attr.iBaseEnergy = data.iMaxEnergy;
			attr.fBaseRecoveryHp = data.fRecoveryHp;
			attr.fBaseRecoveryEnergy = data.fRecoveryEnergy;
			attr.iBaseAttack = data.iAttack;
			attr.iBaseDefense = data.iDefense;
			attr.fBaseAttackInterval = data.fAttackInterval;
			attr.fBaseMoveSpeed = data.fMoveSpeed;
			attr.iBasePoFang = data.iPoFang;
			attr.iBaseHit = data.iHit;
			attr.iBaseDodge = data.iDodge;
			attr.iBaseCrit = data.iCrit;
			attr.fBaseAttackRecHp = data.fAttackRecHp;
			attr.fBaseAttackRecEnergy = data.fAttackRecEnergy;
			attr.iBaseTenacity = data.iTenacity;
			attr.fBaseCritHurtRate = data.fCritHurtRate;
			attr.fBaseReduceSkillCold = data.fReduceSkillCold;
			attr.fBaseHarmAddRate = data.fHarmAddRate;
			attr.fBaseHarmRedRate = data.fHarmRedRate;

			//战斗属性运行时设置
			attr.iMaxHp = attr.iBaseHp;
			// -1 means full health. For example, iMaxHp 1200 with iCurrHp -1 gives 1200, while
			// iCurrHp 300 gives 300; the value is not checked against the maximum.
			if(data.iCurrHp == -1)
			{
				attr.iCurrHp = attr.iMaxHp;
			}
			else
				attr.iCurrHp = data.iCurrHp;
			attr.iMaxEnergy = attr.iBaseEnergy;
			// Energy always starts full, because the record carries no current-energy value.
			attr.iCurrEnergy = attr.iMaxEnergy;
			attr.fRecoveryHp = attr.fBaseRecoveryHp;
			attr.fRecoveryEnergy = attr.fBaseRecoveryEnergy;
			attr.iAttack = attr.iBaseAttack;
			attr.iDefense = attr.iBaseDefense;
			attr.fAttackInterval = attr.fBaseAttackInterval;
			attr.fMoveSpeed = attr.fBaseMoveSpeed;
			attr.iPoFang = attr.iBasePoFang;
			attr.iHit = attr.iBaseHit;
			attr.iDodge = attr.iBaseDodge;
			attr.iCrit = attr.iBaseCrit;
			attr.fAttackRecHp = attr.fBaseAttackRecHp;
			attr.fAttackRecEnergy = attr.fBaseAttackRecEnergy;
			attr.iTenacity = attr.iBaseTenacity;
			attr.fCritHurtRate = attr.fBaseCritHurtRate;
			attr.fReduceSkillCold = attr.fBaseReduceSkillCold;

			//角色武器属性
			attr.fZeroSkillCold = data.fZeroSkillCold;

			attr.fHarmAddRate = attr.fBaseHarmAddRate;
			attr.fHarmRedRate = attr.fBaseHarmRedRate;
			// Trigger thresholds, alert and chase ranges, and armour are read directly from the
			// record and have no base copy.
			attr.iDodgeNeed = data.iDodgeNeed;
			attr.iCritNeed = data.iCritNeed;
			attr.iDefenseNeed = data.iDefenseNeed;
			attr.fAlertRange = data.fAlertRange;
			attr.fChaseRange  = data.fChaseRange;
			attr.iMaxArmor = data.iMaxArmor;
			
			// Armour always starts at its maximum.
			attr.iCurrArmor =attr.iMaxArmor;
			attr.fArmorRecovery = data.fArmorRecovery;
	}

/// <summary>
/// Adds one SkillData per positive id in skills and skips ids of zero or below. For example, {1001,
/// 0, -1, 1002} adds two. A null array adds nothing. Base and real ids are the same, and
/// FightManager fills the min and max attack range for each id.
/// </summary>
public static void InitSkillData (ref DomeUnitCore unit, MilitaryBornSync data)
{

        if (data.skills != null) {
                for (int i = 0; i < data.skills.Length; ++i) {
                        if (data.skills [i] <= 0)
                                continue;
                        SkillData skillData = new SkillData ();
                        skillData.iBaseSkillId = data.skills [i];
                        skillData.iRealSkillId = data.skills [i];
                        FightManager.Instance.GetSkillRange(skillData.iBaseSkillId,ref skillData.fMinAttackRange,ref skillData.fMaxAttackRange);
                        unit.AddSkillData (skillData);
                    }
            }
    }
}
