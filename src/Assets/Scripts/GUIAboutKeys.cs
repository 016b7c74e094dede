using System;

// GUIAbout's other part: the key code of a licence, a subscription or a token package, made from the
// buyer's email. The licence checks compare the key the player types with it.
public partial class GUIAbout
{
	public static string generatePassword(string email, string product)
	{
		string digest = Md5.Md5Sum(email.Trim().ToLower() + "#" + product + "#" + "KEY_SALT_PLACEHOLDER");
		string key = string.Empty;
		for (int i = 0; i < 32; i++)
		{
			key += AsciiChars[33 + Convert.ToInt32(digest.Substring(i, 1), 16) + (i % 2) * 10];
			if (i % 8 == 7 && i < 31)
				key += "-";
		}
		return key;
	}
}
