/*
 * Shared static helpers: angle conversion constants, an MD5 hex digest, a per-install identifier
 * kept in PlayerPrefs, and social posting. The four post methods build a message, either a
 * pre-game invitation or a post-game score summary with an optional ordinal world rank, and pass
 * it with a texture from Resources to the iOS social manager singleton.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;

public class Utils
{
	public const float DEG_TO_RAD = 0.017453292f;
	public const float RAD_TO_DEG = 57.295776f;
	
	private const string GAME_NAME = "BLOB & FROG";
	private const string GAME_URL = "https://itunes.apple.com/app/id888738436";

	public static string GetMD5HashString ( string unhashed ) {
		// ASCII encoding turns each non-ASCII character into '?', so strings that differ only
		// there hash alike.
		byte[] byteUnhashed = ASCIIEncoding.ASCII.GetBytes(unhashed);					
		
		MD5 md5Hash = MD5.Create();
		byte[] hashed = md5Hash.ComputeHash( byteUnhashed );
		
		StringBuilder sBuilder = new StringBuilder();
		
		for ( int i=0; i<hashed.Length; i++ ) {
			// Two lowercase hex digits per byte turn the 16-byte digest into a 32-character
			// string.
			sBuilder.Append(  hashed[i].ToString("x2") );
		}
		
		return sBuilder.ToString();
	}
	
	public static void PostFacebookBeforeGame () {
		IOSSocialManager.instance.FacebookPost ( GetPreMessage (), GetSNTexture () );
	}
	
	public static void PostTwitterBeforeGame () {
		IOSSocialManager.instance.TwitterPost ( GetPreMessage (), GetSNTexture () );
	}
	
	public static void PostFacebookAfterGame ( int score, int depth, int rank , bool best) {
		IOSSocialManager.instance.FacebookPost ( GetPostMessage (score, depth, rank, best),  GetSNTexture ()  );
	}
	
	public static void PostTwitterAfterGame ( int score, int depth, int rank, bool best) {
		IOSSocialManager.instance.TwitterPost ( GetPostMessage (score, depth, rank, best), GetSNTexture ()  );
	}
	
	public static string GetUUID () {
		// An unset key yields an empty string, so a GUID is made and stored once and every later
		// call returns that same value.
		string uuid = PlayerPrefs.GetString ("uuid");
		
		if (string.IsNullOrEmpty (uuid)) {
			uuid = Guid.NewGuid () + "";
			
			PlayerPrefs.SetString ("uuid", uuid);
		}
		
		return uuid;
	}
	
	private static string GetPreMessage () {
		return string.Format ("Playing {0} :: {1}", GAME_NAME, GAME_URL);
	}
	
	private static string GetPostMessage (int score, int depth, int rank, bool best) {
		string rankStr = string.Empty, 
		rankMessage = string.Empty;
		
		// A rank of -1 means no rank, and the rank sentence is left out.
		if (rank != -1f) {
			// Ranks above 3 take "th", e.g. 4 gives "4th", but for those ending in 1, 2 or 3 outside the
			// teens: 21 gives "21st".
			if (rank > 3 && (rank % 10 == 0 || rank % 10 > 3 || rank % 100 / 10 == 1)) {
				rankStr = rank + "th";
			} else {
				switch (rank % 10) {
				case 1:
					rankStr = rank + "st";
					break;
				case 2:
					rankStr = rank + "nd";
					break;
				case 3:
					rankStr = rank + "rd";
					break;
				}
			}
			
			rankMessage = rankStr + " position in world rank. ";
		}
		
		string message = string.Empty;
		
		if (best) {
			message = string.Format ("New personal record on {0}, made {1} points. ", GAME_NAME, score);
		} else {
			message = string.Format ("Made {0} points on {1}. ", score, GAME_NAME);
		}
		
		if (rank != -1f) {
			message += rankMessage;
		}
		
		message += string.Format (":: {0}", GAME_URL);
		
		return message;
	}
	
	private static Texture2D GetSNTexture () {
		// Yields null if the asset is absent or is not a Texture2D.
		return Resources.Load ("Textures/sn") as Texture2D;
	}
}
