/*
 * An Item subtype for medicine that forwards every constructor argument to Item.
 */
using UnityEngine;

public class MedicItem : Item 
{
	public MedicItem(ItemType type, 
				string prefabName, 
				string name, 
				string desciption,
				int price,
				int sale,
				string sprite):base(type,prefabName,name,desciption,price,sale,sprite)
	{}
}
