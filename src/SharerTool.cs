/*
 * Computes an MD5 hex string and shares a score by opening a browser page. The query carries the
 * score and a hash of the score, the current UTC date and a fixed string.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;

public class SharerTool : MonoBehaviour
{
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	

	public static string GetMd5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		// ComputeHash always returns 16 bytes for MD5.
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lowercase hex digits, for example 10 becomes "0a".
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
	
	public static void ShareStats(int score)
	{
		string k2 = "SHARE_SECRET_PLACEHOLDER";
		// The date parts are not padded, so March 5 adds "35" after the year, not "0305".
		string tomd5 = string.Format("{0}{1}{2}{3}{4}",score,DateTime.UtcNow.Year,DateTime.UtcNow.Month,DateTime.UtcNow.Day, k2 );
		string tomdres = GetMd5Sum(tomd5);
		// The query joins the plain score and the hash with a hyphen.
		string url = string.Format("?Data={0}-{1}",score,tomdres);
		Application.OpenURL("http://www.studio.example/adventrix/sharer.html"+url);
	}
	
	
}
