/*
 * Replaces each character of a string with a two-character code from a named table, shifting the
 * table index by the character's position, and pads the result with two random codes at each end.
 * DataEncryptionPackage builds the table by giving each entry of its original list a distinct
 * random code, and it maps in both directions. DataEncryption finds tables by codeName in a static
 * list that Awake copies from the inspector list, so Awake must run before any static call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DataEncryptionPackage {
	// 指出此大的加密碼
	public		string			codeName;

	// 原本
	public		List<string>	originals;

	// 加密後的
	public		List<string>	encryptions;

	public DataEncryptionPackage(string name, string[] addOriginal) {
		codeName					=	name;
		string		englishPool		=	"0123456789qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM";
		originals					=	new List<string>();
		encryptions					=	new List<string>();

		// 塞入原本的訊息
		for (int i = 0; i < addOriginal.Length; i++) {
			originals.Add(addOriginal[i]);
		}

		// 塞入加密的密碼表
		for (int i = 0; i < addOriginal.Length; i++) {
			// Each code is two characters drawn from a pool of 62 letters and digits, so at most
			// 3844 distinct codes exist.
			encryptions.Add(AddRandomValue(i, englishPool));
		}
	}

	/// <summary>
	/// Returns empty when original is not in the table, so that character adds nothing to the
	/// output.
	/// </summary>
	public string Encryption(string original, int offset) {
		for (int i = 0; i < originals.Count; i++) {
			if (originals[i] == original) {
				// 如果有找到
				// 找到原本的字串之後要開始偏移，先判斷如果偏移到底的話就從頭偏移
				while (i + offset >= encryptions.Count) {
					offset				-=	encryptions.Count;
				}
				return encryptions[i + offset];
			}
		}

		return string.Empty;
	}

	// 將字串解碼
	public string Decode(string encryption, int offset) {
		for (int i = 0; i < encryptions.Count; i++) {
			if (encryptions[i] == encryption) {
				// 返回原本的字串
				while (i - offset < 0) {
					offset				-=	encryptions.Count;
				}

				return originals[i - offset];
			}
		}
		return string.Empty;
	}

	private string AddRandomValue(int i, string randomStringList) {
		string		randomValue					=	string.Empty;
		randomValue								+=	randomStringList[Random.Range(0, randomStringList.Length)].ToString();
		randomValue								+=	randomStringList[Random.Range(0, randomStringList.Length)].ToString();

		// 檢查是否有相同的密碼存在
		for (int j = 0; j < encryptions.Count; j++) {
			if (encryptions[j] == randomValue) {
				// Draws again until the pair differs from every code already built, so each code
				// maps back to exactly one original.
				return AddRandomValue(i, randomStringList);
			}
		}

		return randomValue;
	}
}

public class DataEncryption : MonoBehaviour {

	public List<DataEncryptionPackage>		_dataEncryptionPackages				=	new List<DataEncryptionPackage>();
	public static List<DataEncryptionPackage> dataEncryptionPackages;

	private void Awake() {
		dataEncryptionPackages					=	_dataEncryptionPackages;
    }

    public static string Encryption(int info, string codeName) {
		return Encryption(info.ToString(), codeName);
    }

	public static string Encryption(string info, string codeName) {
		// 加密資訊最少一個字元
		if (((object)info).ToString().Length >= 1) {
			return TransformationReinforce(info, GetCode(codeName), true);
		} else {
			// 如果小於任何位元的話就返回空字串
			return string.Empty;
		}
	}

    public static string Decode(string info, string codeName) {
		// Encrypted text is a whole number of two-character codes, so odd-length or shorter input
		// returns empty.
		if (info.Length >= 2 && info.Length % 2 == 0) {
			return TransformationReinforce(info, GetCode(codeName), false);
		}
		return string.Empty;
	}

	private static DataEncryptionPackage GetCode(string codeName) {
		for (int i = 0; i < dataEncryptionPackages.Count; i++) {
			if (dataEncryptionPackages[i].codeName == codeName) {
				return dataEncryptionPackages[i];
			}
		}
		// An unknown codeName yields null, which throws as soon as a code is looked up.
		return null;
	}

	private static string TransformationReinforce(string str, DataEncryptionPackage codes, bool is_Encryption) {
		// 加密字串
		string			tmp_str					=	string.Empty;


		// 如果是加密
		if (is_Encryption) {
			// 偏移值
			for (int offset = 0; offset < str.Length; offset++) {
				// 會依序取得單一字串並且偏移密碼列
				tmp_str		+=	codes.Encryption(str[offset].ToString(), offset);
			}

			// 度前面額外加兩碼
			tmp_str							=	tmp_str.Insert(0, codes.encryptions[Random.Range(0, codes.encryptions.Count)] + string.Empty + codes.encryptions[Random.Range(0, codes.encryptions.Count)]);
			// 尾端額外加兩碼
			tmp_str							=	tmp_str.Insert(tmp_str.Length, codes.encryptions[Random.Range(0, codes.encryptions.Count)] + string.Empty + codes.encryptions[Random.Range(0, codes.encryptions.Count)]);

			return tmp_str;
		} else {
			// The padding alone takes 8 characters, so input of 8 characters or fewer holds no
			// message.
			if (str.Length <= 8) {
				return string.Empty;
			}

			// 將前面的四位數以及最後四位數移除
			str							=	str.Remove(0, 4);
			str							=	str.Remove(str.Length - 4);

			// 取得偏移碼
			int				offset		=	0;

			if (str.Length % 2 != 0) {
				return string.Empty;
			}

			// 如果還有訊息
			for (int i = 0; i < str.Length; i += 2) {
				// Offsets restart at 0 after the padding is removed, matching the character
				// positions used during encryption.
				tmp_str		+=	codes.Decode(str.Substring(i, 2), offset);
				offset++;
			}
		}
		return tmp_str;
	}
}
