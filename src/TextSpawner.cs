/*
 * Spawns a copy of a text prefab yOffset above this object, sets its TextMesh text and tints its
 * material, white by default. The prefab needs both a TextMesh and a renderer.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class TextSpawner : MonoBehaviour
{
	public GameObject textMeshObject;
	public float yOffset;
	public virtual void  DisplayText(string aString)
	{
		DisplayText(aString, Color.white);
	}
	
	public virtual void  DisplayText(string aString, Color aColor)
	{
		Vector3 spawnPos = this.transform.position;
		spawnPos.y += yOffset;
		GameObject spawnedText = (GameObject)Instantiate(textMeshObject, spawnPos, Quaternion.identity);
		((TextMesh)spawnedText.GetComponent(typeof(TextMesh))).text = aString;
		spawnedText.renderer.material.color = aColor;
	}
}
