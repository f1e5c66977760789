/*
 * Fighting styles; StyleColorChanger maps each to its material slot.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.SerializableAttribute]
public enum FightingStyle
{
	eNone = 0,
	eShotty = 1,
	eLaser = 2
}
