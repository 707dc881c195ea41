/*
 * Sets the melee weapon list and base values, then for the ReapingStrike name gives damage 1 below
 * hero level 21 and damage 2 from level 21 on.
 */
using UnityEngine;

public class ReapingStrike : Skills {

	// Use this for initialization
	void Start () {
		meleeWeapon = new string[]{ "greatSword","empty", "sword" };
		attack = "AC";
		СharacteristicsHero hero = GameObject.FindWithTag ("Player").GetComponent<СharacteristicsHero> ();
		Inventory inventory = GameObject.FindWithTag ("Player").GetComponent<Inventory> ();
		switch (nameSkill) {
		case "ReapingStrike":
			if (hero.level < 21)
				damage = 1;
			else
				damage = 2;
			// With no weapon, missDamage is left unchanged; a great sword gives the full strength
			// modifier, and any other weapon gives half, using integer division.
			if (inventory.GetWeapon () != null) {
				if (inventory.GetWeapon ().typeWeapon == "greatSword") {
					missDamage = hero.Modify(hero.GetStrange());
				} else {
					missDamage = hero.Modify (hero.GetStrange ()) / 2;
				}
			}
			break;
						
		}
	addAttack = 0;
	}
	public int GetDamage(int standDamage){
		return 0;
	}
	public string GetTypeWeapon(){
		return "melee";
	}
}
