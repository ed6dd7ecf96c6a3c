/*
 * Turns objects into strings for storage. One pair saves Unity JsonUtility JSON under a
 * PlayerPrefs key and reads it back. Another pair writes BinaryFormatter bytes as base64, and a
 * third pair builds on it to use base64url. Each decoder reverses its matching encoder.
 */
using PelroRex.Lib;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;

namespace PelroRex.Lib.Utils
{
	/// <summary>
	/// PlayerPrefsユーティリティ.
	/// </summary>
	public static class PlayerPrefsUtils
	{
		/// <summary>
		/// クラスをJSON文字列にしてPlayerPrefsに保存する.
		/// </summary>
		public static void SetObject<T>(string key, T obj)
		{
			var str = JsonUtility.ToJson(obj);
			PlayerPrefs.SetString(key, str);
		}

		/// <summary>
		/// PlayerPrefsからJSON文字列を取得し,クラスで取得する.
		/// </summary>
		public static T GetObject<T>(string key)
		{
			var str = PlayerPrefs.GetString(key);
			var obj = JsonUtility.FromJson<T>(str);

			return obj;
		}

		/// <summary>
		/// バイナリ化してbase64文字列で返す
		/// </summary>
		public static string Serialize<T>(T obj)
		{
			var bf = new BinaryFormatter();
			var stream = new MemoryStream();
			bf.Serialize(stream, obj);
			return Convert.ToBase64String(stream.GetBuffer());
		}
		/// <summary>
		/// バイナリ文字列からデシリアライズ
		/// </summary>
		/// <param name="str">base64文字列.</param>
		public static T Deserialize<T>(string str)
		{
			var bf = new BinaryFormatter();
			var stream = new MemoryStream(Convert.FromBase64String(str));
			return (T)bf.Deserialize(stream);
		}
		/// <summary>
		/// バイナリ化してbase64url文字列で返す
		/// </summary>
		public static string SerializeBase64url<T>(T obj)
		{
			string str = Serialize(obj);

			// Base64url drops the '=' padding and swaps '+' and '/' for '-' and '_', so the result
			// contains no characters that need escaping in a URL.
			var strb64url = str.TrimEnd('=').Replace('+', '-').Replace('/', '_');

			return strb64url;
		}
		/// <summary>
		/// バイナリ文字列からデシリアライズ
		/// </summary>
		/// <param name="b64urlstr">base64url文字列.</param>
		public static T DeserializeBase64url<T>(string b64urlstr)
		{
			// This restores the padding to a multiple of four characters. For example, a
			// 10-character input has remainder 2, so two '=' are added; remainder 0 adds none.
			int paddingcount = b64urlstr.Length % 4;
			if (paddingcount != 0)
			{
				paddingcount = 4 - paddingcount;
			}

			var str = b64urlstr + new string('=', paddingcount);

			// The character swap undoes the one in SerializeBase64url, so the standard base64
			// decoder in Deserialize can read it.
			return Deserialize<T>(str.Replace('-', '+').Replace('_', '/'));
		}
	}
}
