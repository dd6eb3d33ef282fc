/*
 * Keeps at most one spawned character under each parent transform. Each call destroys the model
 * placed there before, then instantiates the chosen prefab at the parent's local origin. A number
 * out of range uses prefab 0.
 */
using System.Collections.Generic;
using UnityEngine;

//角色模型：按角色编号把模型放到指定位置下，替换之前放在那里的模型
public class CharactersManager : MonoBehaviour
{
	[SerializeField]
	private GameObject[] characterPrefabs;

	private Dictionary<Transform, GameObject> characters = new Dictionary<Transform, GameObject> ();

	public void InstantiateCharacter (int characterNum, Transform parent)
	{
		GameObject oldCharacter;
		if (characters.TryGetValue (parent, out oldCharacter)) {
			characters.Remove (parent);
			if (oldCharacter != null)
				Destroy (oldCharacter);
		}

		// The old model is already gone when no prefabs exist, so the parent is left empty.
		if (characterPrefabs.Length == 0)
			return;

		//没有这个编号时用第一个角色
		if (characterNum < 0 || characterNum >= characterPrefabs.Length)
			characterNum = 0;

		GameObject character = Instantiate (characterPrefabs [characterNum], parent.position, parent.rotation, parent);
		character.transform.localPosition = Vector3.zero;
		character.transform.localEulerAngles = Vector3.zero;
		characters [parent] = character;
	}
}
