using System;
using System.IO;
using System.Runtime.CompilerServices;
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
			Serializer.Serialize(stream, RuntimeHelpers.GetObjectValue(item));
			stream.Position = 0L;
			buffer = (byte[])Array.CreateInstance(typeof(byte), new long[] { stream.Length });
			stream.Read(buffer, 0, buffer.Length);
			using (ICryptoTransform transform = Algorithm.CreateEncryptor())
				return transform.TransformFinalBlock(buffer, 0, buffer.Length);
		}
		static Encryptor()
		{
			TripleDES algorithm;
			byte[] iv;
			Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
			iv = new byte[8];
			iv[0] = 0x01;
			iv[1] = 0x02;
			iv[2] = 0x03;
			iv[3] = 0x04;
			iv[4] = 0x05;
			iv[5] = 0x06;
			iv[6] = 0x07;
			iv[7] = 0x08;
			IV = iv;
			Serializer = new BinaryFormatter();
			var provider = new TripleDESCryptoServiceProvider() {
Key = Key,
IV = IV
};
			algorithm = provider;
			Algorithm = algorithm;
		}
	}
}
