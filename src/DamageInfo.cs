/*
 * Records who caused a piece of damage, how much and of what kind, and fills in a creator in Start
 * when none was assigned.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class DamageInfo : MonoBehaviour
{
	//--------------------------------------------------------------------------

	public New_BaseCharacter.CharacterInfo who_created_me;

	public ObscuredInt damage = 0;

	public New_BaseCharacter.CauseOfHealthModificationType cause;

	//--------------------------------------------------------------------------

	void Start()
	{
		if(who_created_me == null)
		{
			who_created_me = new New_BaseCharacter.CharacterInfo();

			// Prefers the character info of a New_BaseCharacter on this object; otherwise uses a
			// placeholder named "Spooky" with empty fashion and weapon names and a blank skill
			// sheet.
			if(GetComponent<New_BaseCharacter>())
			{
				who_created_me = GetComponent<New_BaseCharacter>().character_info;
			}
			else
			{
				who_created_me.fashion_item_name = string.Empty;
				who_created_me.name = "Spooky";
				who_created_me.skill_sheet = new New_BaseCharacter.CharacterSkillSheet();
				who_created_me.weapon_name = string.Empty;
			}
		}
	}
}
