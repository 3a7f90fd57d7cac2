/*
 * Checks Encryptor.EncryptObject by undoing it here. Decrypt runs Triple DES with a fixed 24-byte
 * key and 8-byte IV, then deserializes the plain bytes with BinaryFormatter, so a round trip must
 * give back an equal object.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using Xunit;

namespace Rake.Security.Tests
{
    public class EncryptorTests
    {
        private static readonly byte[] Key = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
        private static readonly byte[] IV = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

        private static object Decrypt(byte[] data)
        {
            using (ICryptoTransform transform = new TripleDESCryptoServiceProvider().CreateDecryptor(Key, IV))
                return new BinaryFormatter().Deserialize(new MemoryStream(transform.TransformFinalBlock(data, 0, data.Length)));
        }

        [Fact]
        public void ObjectsEncryptedOneAfterAnotherEachDecryptBack()
        {
            // Two calls in a row check that each result decrypts on its own, not just the first.
            byte[] first = Encryptor.EncryptObject("item0");
            byte[] second = Encryptor.EncryptObject(new[] { 1, 2, 3 });

            Assert.Equal("item0", Decrypt(first));
            Assert.Equal(new[] { 1, 2, 3 }, Decrypt(second));
        }

        private class NotSerializable
        {
        }

        [Fact]
        public void ObjectOfAClassThatIsNotSerializableThrows()
        {
            // A class without [Serializable] must make EncryptObject fail with
            // SerializationException.
            Assert.Throws<SerializationException>(() => Encryptor.EncryptObject(new NotSerializable()));
        }
    }
}
