/*
 * An Item subtype for skills that forwards every constructor argument to Item.
 */
using UnityEngine;

public class SkillItem : Item {
	public SkillItem(ItemType type, 
				string prefabName, 
				string name, 
				string desciption,
				int price,
				int sale,
				string sprite):base(type,prefabName,name,desciption,price,sale,sprite)
	{}
}
