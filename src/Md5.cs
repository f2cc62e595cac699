/*
 * Turns a string's UTF-8 bytes into their MD5 digest written as 32 lowercase hex characters.
 */
using UnityEngine;
using System.Text;
public class Md5 : MonoBehaviour {
	/// <summary>
	/// md5加密
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		byte[] bytes = Encoding.UTF8.GetBytes(strToEncrypt);
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		string hashString = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++) {
			// Each of the 16 digest bytes becomes two hex digits, e.g. 10 gives a, padded to 0a.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		return hashString.PadLeft(32, '0');
	}
}
