/*
 * Shows an object's fighting style by swapping its material and caching that material's colour.
 * IndexForFightingStyle maps a style to a slot in styleColorMaterials, so the array must hold the
 * none, shotty and laser materials in that order. A hit sets the style on an unstyled object and
 * otherwise swaps shotty and laser. On death, the current style is passed to the player's logic.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class StyleColorChanger : MonoBehaviour
{
	public GameObject colorChangingObject;
	public Material[] styleColorMaterials;
	public FightingStyle defaultStyle = FightingStyle.eNone;
	FightingStyle style = FightingStyle.eNone;
	Color styleColor;
	public virtual void  Start()
	{
		SetStyle(defaultStyle);
	}
	
	public virtual void  HitByStyle(FightingStyle aStyle)
	{
		// Only an unstyled object takes the incoming style; a styled one flips between shotty and
		// laser whatever style hit it.
		if (style == FightingStyle.eNone)
		{
			SetStyle(aStyle);
		}
		else
		{
			if (style == FightingStyle.eShotty)
			{
				SetStyle(FightingStyle.eLaser);
			}
			else
			{
				if (style == FightingStyle.eLaser)
				{
					SetStyle(FightingStyle.eShotty);
				}
				else
				{
					Debug.Log("WARNING: unhandled fighting style: " + aStyle);
				}
			}
		}
	}
	
	void  SetStyle(FightingStyle aStyle)
	{
		int index = IndexForFightingStyle(aStyle);
		colorChangingObject.renderer.material = styleColorMaterials[index];
		// The cached colour is what StyleColor returns to other scripts.
		styleColor = styleColorMaterials[index].color;
		style = aStyle;
	}
	
	public virtual Color StyleColor()
	{
		return styleColor;
	}
	
	public virtual void  OnDeath()
	{
		// The coroutine runs on the player's logic object, not on this one.
		GameManager.Singleton().PlayerLogic().StartCoroutine(GameManager.Singleton().PlayerLogic().StyleColorChangerDied(style));
	}
	
	int IndexForFightingStyle(FightingStyle aStyle)
	{
		// Unlisted values log a warning and fall back to slot 0.
		int index = 0;
		if (aStyle == FightingStyle.eNone)
		{
			index = 0;
		}
		else
		{
			if (aStyle == FightingStyle.eShotty)
			{
				index = 1;
			}
			else
			{
				if (aStyle == FightingStyle.eLaser)
				{
					index = 2;
				}
				else
				{
					Debug.Log("WARNING: unhandled fighting style: " + aStyle);
				}
			}
		}
		return index;
	}
}
