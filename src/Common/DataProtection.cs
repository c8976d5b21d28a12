/*
 * XOR with a repeating key over UTF-8 bytes, carried as Base64; Encode and Decode use the shared
 * Key, while Encrypt and Decrypt use a key string from the caller.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Common
{
	public class DataProtection
	{
		/// <summary>
		/// A new key is made each run, so Encode output can only be decoded within the same run.
		/// </summary>
		public static byte[] Key = Guid.NewGuid().ToByteArray();
		
		public static string Encode(string value)
		{
			return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Key));
		}
		
		public static string Decode(string value)
		{
			return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Key));
		}
		
		public static string Encrypt(string value, string key)
		{
			return Convert.ToBase64String(Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
		}
		
		public static string Decrypt(string value, string key)
		{
			return Encoding.UTF8.GetString(Encode(Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
		}
		
		private static byte[] Encode(byte[] bytes, byte[] key)
		{
			// XOR undoes itself, so this one routine serves both directions; it overwrites the
			// array it is given.
			for(int i = 0, j = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= key[j];
				
				if(++j == key.Length)
				{
					j = 0;
				}
			}
			return bytes;
		}
	}
}
