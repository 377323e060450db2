/*
 * Three scene conditions that test the player's current setup: a fashion of a given type and
 * quality worn, a given pet in battle, or at least a number of pets in battle. InitParm parses
 * calc_parm once and Reset recomputes IsDone from the managers. Check does nothing, so the result
 * changes only when Reset is called.
 */
using UnityEngine;
using ComponentEngine;

public sealed class WithFashionCondition : BaseCondition
{
	public WithFashionCondition()
	{
	
	}
	
	public override void InitParm(string show_parm, string calc_parm, string special_complete)
	{
		base.InitParm(show_parm, calc_parm, special_complete);
		
		// Needs both parts: '2,3' gives type 2 and quality 3. With fewer parts, both fields keep
		// their defaults.
		string[] parms  = calc_parm.Split(',');
		if(parms != null && parms.Length > 1) {
			fashionType = (EFashionType)(int.Parse(parms[0]));
			bQuality = byte.Parse(parms[1]);
		}
	}
	
	public override void Reset()
	{
		checked{
			IsDone = FashionManagr.IsDressFashion(fashionType, bQuality);
		}
	}
	
	public override void Check(double[] parm)
	{
	
	}
	
	private EFashionType fashionType;
	
	private byte bQuality;
};

public sealed class WithPetCondition : BaseCondition
{
	public WithPetCondition()
	{
	
	}
	
	public override void InitParm(string show_parm, string calc_parm, string special_complete)
	{
		base.InitParm(show_parm, calc_parm, special_complete);
		
		string[] parms  = calc_parm.Split('|');
		if(parms != null && parms.Length > 0) {
			iPetId = int.Parse(parms[0]);
		}
	}
	
	public override void Reset()
	{
		checked{
			IsDone = PetManager.IsPetInBattle(iPetId);
		}
	}
	
	public override void Check(double[] parm)
	{
	}
	
	private int iPetId;
};

public sealed class WithPetCountConditon : BaseCondition
{
	public WithPetCountConditon()
	{
	
	}
	
	public override void InitParm(string show_parm, string calc_parm, string special_complete)
	{
		base.InitParm(show_parm, calc_parm, special_complete);
		
		string[] parms  = calc_parm.Split('|');
		// Only the first '|' part counts, so '2|9' requires two pets in battle.
		if(parms != null && parms.Length > 0) {
			iPetCount = int.Parse(parms[0]);
		}
	}
	
	public override void Reset()
	{
		checked{
			IsDone = PetManager.BattlePetCount >= iPetCount;
		}
	}
	
	public override void Check(double[] parm)
	{
	}
	
	private int iPetCount;
};
