/*
 * Turns any serializable object into TripleDES ciphertext. A shared BinaryFormatter writes the
 * object into memory, and the bytes are copied out and encrypted with a key and IV set once in the
 * static constructor.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using Microsoft.VisualBasic;

namespace Rake.Security
{
	public class Encryptor
	{
		private static BinaryFormatter Serializer;
		private static TripleDES Algorithm;
		private static byte[] Key;
		private static byte[] IV;
		public Encryptor()
		{
		}
		public static byte[] EncryptObject(object item)
		{
			byte[] buffer;
			MemoryStream stream = new MemoryStream();
			Serializer.Serialize(stream, item);
			// Rewind after serializing; otherwise the read starts at the end and the buffer stays
			// all zeros.
			stream.Position = 0L;
			buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			// Each call gets a fresh transform. Under the default PKCS7 padding, a 20-byte payload
			// becomes 24 bytes of ciphertext.
			using (ICryptoTransform transform = Algorithm.CreateEncryptor())
				return transform.TransformFinalBlock(buffer, 0, buffer.Length);
		}
		static Encryptor()
		{
			// A 24-byte key selects three-key TripleDES, and the 8-byte IV matches its block size.
			Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
			IV = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
			Serializer = new BinaryFormatter();
			Algorithm = new TripleDESCryptoServiceProvider
			{
				Key = Key,
				IV = IV
			};
		}
	}
}
