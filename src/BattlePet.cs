/*
 * Plain record of one pet in battle: its animation and combat components, portrait, id, current
 * HP, death flag and pet data.
 */
using UnityEngine;
using ComponentEngine; 
public class BattlePet
{
    public DomeUnitCore unitCore;//动画Core
    public CombatPartComponent combatPart;//Com:CombatPart，单位上包含的战斗相关信息 
    public string strIcon;
    public Texture2D texPhoto;
    public int iGuid;
    public int iCurrHp;
    public bool isDead;
    public PetData petData;
}
