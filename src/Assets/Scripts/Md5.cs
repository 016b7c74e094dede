using System;
using System.Security.Cryptography;
using System.Text;

// The MD5 digest of a text, in lower-case hexadecimal, as the licence server sends it.
public class Md5
{
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] bytes = new UTF8Encoding().GetBytes(strToEncrypt);
		byte[] hashBytes = MD5.Create().ComputeHash(bytes);
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++)
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		return hashString.PadLeft(32, '0');
	}
}
