/*
 * Sides in combat; projectiles do not damage a Damageable on their own team.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.SerializableAttribute]
public enum Team
{
	eNone = 0,
	ePlayer = 1,
	eMonster = 2
}
