using UnityEngine;

/// <summary>
/// Base for skill components. ReapingStrike() fills the fields according to nameSkill.
/// </summary>
public class Skills: MonoBehaviour{
	internal string[] meleeWeapon;
	// параметр, отвечающий за атаку рукопашным ударом или диапазоным снарядом
	public string attack;
	public string nameSkill;
	public string typeSkill;
	public int damage;
	public int addDamage;
	// переменные, отвечающая за добавление урона к навыку minAdd - мин. значение добавки, maxAdd - макс значение добавки
	public int addDamageMin;
	public int addDamageMax;
	//отвечает за рассчет урона от характеристик
	public int missDamage;
	// параметры, отвечающие за стоимость в полосах различных ситуаций и необходимость расчета урона с модификатором

	public bool modyfy;
	public string charModyfy;
	// параметр добавки к пробиванию брони
	public int addAttack;
	public  bool halfHealth;
	public bool nextHit;
	public  string typeAttack;
	internal string[] monkWeapon = new string[]{"battleStaff","empty", "club", "dagger", "spear","sling","shuriken"};
	// Use this for initialization
	void Start () {
		meleeWeapon = new string[]{ "greatSword","empty", "sword" };
		// meleeWeapon stays null until Start runs.
		monkWeapon = new string[]{"battleStaff","empty", "club", "dagger", "spear","sling","shuriken"};
		attack = "AC";
		addAttack = 0;
	}
	
	// Update is called once per frame
	void Update () {
	 
	}
	/// <summary>
	/// Handles several skills despite its name. A nameSkill matching no case leaves every field
	/// unchanged.
	/// </summary>
	public void ReapingStrike(){
		СharacteristicsHero hero = GameObject.FindWithTag ("Player").GetComponent<СharacteristicsHero> ();
		Inventory inventory = GameObject.FindWithTag ("Player").GetComponent<Inventory> ();
		switch (nameSkill) {
		case "Верный удар":
			if (hero.level < 21)
				damage = 1;
			else
				damage = 2;
			if (inventory.GetWeapon () != null) {
				if (inventory.GetWeapon ().typeWeapon == "greatSword") {
					missDamage = hero.Modify (hero.GetStrange ());
				} else {
					missDamage = hero.Modify (hero.GetStrange ()) / 2;
				}		
			}
			break;
		case "Пробуждение чувства боли":
			bool checkWeapon = false;
			// The check passes when the equipped type is listed in monkWeapon, or when no weapon
			// is equipped.
			foreach (string item in monkWeapon) {
				if (inventory.GetWeapon () != null) {
					if (inventory.GetWeapon ().typeWeapon.Equals (item)) {
						checkWeapon = true;
						break;
					}
				}	else {
					checkWeapon = true;
					break;
				}
			}
			// On failure the bonus range, attack type and armor addend are reset, so values from a
			// previous call do not linger.
			if (!checkWeapon) {
				//если проверка провалена то скилл не действипельный
				addDamageMin = 0;
				addDamageMax = 0;
				attack = "AC";
				addAttack = 0;
				modyfy = false;
			} else {
				halfHealth = true;
				nextHit = true;
				addDamage = hero.Modify (hero.GetStrange ());
				// The range grows on every call, so repeated calls stack. Example: 1..4 with
				// modifier 2 becomes 3..6.
				addDamageMin += addDamage;
				addDamageMax += addDamage;
			}
			break;
		case "Точный удар":
			if (hero.level < 21)
				damage = 1;
			else
				damage = 2;
			// Armor-penetration bonus for this case.
			addAttack = 2;
			break;
		case "Рассекание":
			if (hero.level < 21)
				damage = 1;
			else
				damage = 2;
			// Unlike the other cases, the strength modifier goes to addDamage, not missDamage.
			addDamage = hero.Modify (hero.GetStrange ());
			break;
		}
	}
}
