/*
 * Writes object graphs to files or streams and reads them back in three formats: BinaryFormatter,
 * XmlSerializer, and BinaryFormatter output encrypted with AES-128 in CBC mode with PKCS7 padding.
 * Each path overload opens the file and hands it to the matching Stream overload; FileMode.Create
 * truncates an existing file, and FileMode.Open requires the file to exist. The using block closes
 * the file when that overload returns or throws. An encrypted file is a 16-byte plain IV followed
 * by the ciphertext, so SaveAES and LoadAES must be used as a pair with the same key string.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System;
using System.Xml.Serialization;

namespace MyTools
{
	/// <summary>
	/// バイナリファイルシリアライズ用のクラスです
	/// </summary>
	public static class SaveObject
	{
		public static void Save(string pathName, object obj)
		{
			using(var fs = new FileStream(pathName, FileMode.Create, FileAccess.Write)) {
				Save(fs, obj);
			}
		}

		public static void SaveXML<T>(string pathName, T obj)
		{
			using(var fs = new FileStream(pathName, FileMode.Create, FileAccess.Write)) {
				SaveXML<T>(fs, obj);
			}
		}

		public static void SaveAES(string pathName, string key, object obj)
		{
			using(var fs = new FileStream(pathName, FileMode.Create, FileAccess.Write)) {
				SaveAES(fs, key, obj);
			}
		}

		public static object Load(string pathName)
		{
			using(var fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
				return Load(fs);
			}
		}
		public static T LoadXML<T>(string pathName)
		{
			using(var fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
				return LoadXML<T>(fs);
			}
		}

		public static object LoadAES(string pathName, string key)
		{
			using(var fs = new FileStream(pathName, FileMode.Open, FileAccess.Read)) {
				return LoadAES(fs, key);
			}
		}

		public static void Save(Stream stream, object obj)
		{
			var serializer = new BinaryFormatter();
			serializer.Serialize(stream, obj);
		}

		public static void SaveXML<T>(Stream stream, T obj)
		{
			// The type argument, not the runtime type of obj, sets the XML shape, so LoadXML must
			// be called with the same T.
			var serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(stream, obj);
		}

		public static void SaveAES(Stream stream, string key, object obj)
		{
			const int BLOCK_SIZE = 128;
			const int KEY_SIZE = 128;

			using(var rijndael = new AesManaged()) {
				// IV(Random)
				var iv = new byte[BLOCK_SIZE / 8];
				// Fills the 16-byte IV with random nonzero bytes; because each save gets a new IV,
				// identical data encrypts to different bytes.
				using(var rnd = new System.Security.Cryptography.RNGCryptoServiceProvider()) {
					rnd.GetNonZeroBytes(iv);
				}

				rijndael.KeySize = KEY_SIZE;
				rijndael.BlockSize = BLOCK_SIZE;
				rijndael.Mode = CipherMode.CBC;
				rijndael.Padding = PaddingMode.PKCS7;
				// The UTF-8 bytes of the key string become the key, so the string must encode to a
				// legal AES key length. Setting Key after KeySize also resets the size to that
				// length.
				rijndael.Key = System.Text.Encoding.UTF8.GetBytes(key);
				rijndael.IV = iv;

				// IV(Not Encrypt)
				stream.Write(rijndael.IV, 0, BLOCK_SIZE / 8);

				// The IV is written unencrypted before the encryptor is attached, and LoadAES
				// expects exactly this layout.
				var transform = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
				// Disposing the CryptoStream writes the final padded block, so the output is
				// incomplete until this using block ends.
				using(var cs = new CryptoStream(stream, transform, CryptoStreamMode.Write)) {
					var serializer = new BinaryFormatter();
					serializer.Serialize(cs, obj);
				}
			}
		}

		public static object Load(Stream stream)
		{
			var serializer = new BinaryFormatter();
			return serializer.Deserialize(stream);
		}

		public static T LoadXML<T>(Stream stream)
		{
			var serializer = new XmlSerializer(typeof(T));
			var settings = new System.Xml.XmlReaderSettings();
			// With no resolver, the reader does not fetch any external DTD or entity that the
			// document references.
			settings.XmlResolver = null;
			using(var reader = System.Xml.XmlReader.Create(stream, settings)) {
				return (T)serializer.Deserialize(reader);
			}
		}

		public static object LoadAES(Stream stream, string key)
		{
			const int BLOCK_SIZE = 128;
			const int KEY_SIZE = 128;

			using(var rijndael = new AesManaged()) {
				rijndael.KeySize = KEY_SIZE;
				rijndael.BlockSize = BLOCK_SIZE;
				rijndael.Mode = CipherMode.CBC;
				rijndael.Padding = PaddingMode.PKCS7;
				rijndael.Key = System.Text.Encoding.UTF8.GetBytes(key);

				// IV(Not Encrypt)
				var iv = new byte[BLOCK_SIZE / 8];
				// Reads the first 16 bytes back as the IV, so the stream must be positioned at the
				// start of data written by SaveAES.
				stream.Read(iv, 0, BLOCK_SIZE / 8);
				rijndael.IV = iv;

				var transform = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
				using(var cs = new CryptoStream(stream, transform, CryptoStreamMode.Read)) {
					var serializer = new BinaryFormatter();
					return serializer.Deserialize(cs);
				}
			}
		}

		/// <summary>
		/// Makes a random 16-byte IV the same way SaveAES does; the save and load methods here do
		/// not call it.
		/// </summary>
		public static byte[] GenerateIV()
		{
			const int BLOCK_SIZE = 128;

			// IV(Random)
			var iv = new byte[BLOCK_SIZE / 8];
			using(var rnd = new System.Security.Cryptography.RNGCryptoServiceProvider()) {
				rnd.GetNonZeroBytes(iv);
			}

			return iv;
		}
	}

}
