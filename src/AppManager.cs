/*
 * Detects changes to the saved player profile file made outside the game. RecordIntegrity stores
 * an MD5 hex digest of Data/playerprofile.xml under persistentDataPath in PlayerPrefs, and
 * IsIntegrityValid hashes the file again and compares. RecordIntegrity has to run after each
 * profile write, or the next check fails.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO; 
using System.Text;

[System.Serializable]
public class AppManager : MonoBehaviour {

		[System.NonSerialized]
		private static string profileToCheck = "playerprofile.xml";
	
		public static void RecordIntegrity()
		{
			string hash = GetProfileHash();
			PlayerPrefs.SetString("Integrity", hash);
		}
	
		public static bool IsIntegrityValid()
		{
			// With no recorded hash yet, such as on first launch, the check passes.
			if (!PlayerPrefs.HasKey("Integrity"))
			{
				return true;
			}
			string hash = GetProfileHash();
			// A missing profile file gives a null hash, which also passes.
			if (PlayerPrefs.GetString("Integrity") == hash || hash == null)
			{
				return true;
			}
			return false;
		}
	
		private static string GetProfileHash()
		{
			string filePath = Path.Combine(Application.persistentDataPath, "Data");
			filePath = Path.Combine(filePath, profileToCheck);
			
			if (System.IO.File.Exists(filePath))
			{
				MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
				Stream fileStream = System.IO.File.OpenRead(filePath);
				string checksum = ToHex(md5.ComputeHash(fileStream));
				fileStream.Close();
				return checksum;
			}
			return null;
		}
		
		private static string ToHex(byte[] bytes)
		{
			StringBuilder hex = new StringBuilder(bytes.Length * 2);
			for (int i = 0; i < bytes.Length; i++)
			{
				// x2 gives two lowercase hex digits per byte, so a 16-byte MD5 digest becomes 32
				// characters.
				hex.Append(bytes[i].ToString("x2"));
			}
			return hex.ToString();
		}

}
