using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace DordeRel.Common
{
    /// <summary>
    /// Writes and reads the game's files in the per-user save folder: XML, wrapped in AES.
    /// </summary>
    public static class ZSerializer
    {
        /// <summary>
        /// The per-user save folder ($XDG_DATA_HOME/Saviors, else ~/.local/share/Saviors), ending with a separator.
        /// </summary>
        public static string GameSaveFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                string folder = Path.Combine(root, "Saviors");
                Directory.CreateDirectory(folder);
                return folder + Path.DirectorySeparatorChar;
            }
        }

        public static object ReadEncryptedFile(string path, Type type, byte[] key, byte[] iv)
        {
            using (Aes aes = CreateAes(key, iv))
            using (FileStream file = File.OpenRead(path))
            using (CryptoStream crypto = new CryptoStream(file, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                return new XmlSerializer(type).Deserialize(crypto);
            }
        }

        public static void WriteEncryptedFile(string path, object data, Type type, byte[] key, byte[] iv)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, ConvertToEncryptedByteArray(data, type, key, iv));
        }

        /// <summary>
        /// The object as it would be written to an encrypted file.
        /// </summary>
        public static byte[] ConvertToEncryptedByteArray(object data, Type type, byte[] key, byte[] iv)
        {
            using (Aes aes = CreateAes(key, iv))
            using (MemoryStream memory = new MemoryStream())
            {
                using (CryptoStream crypto = new CryptoStream(memory, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    new XmlSerializer(type).Serialize(crypto, data);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Appends the exception with the time to a plain text log.
        /// </summary>
        public static void WriteErrorFile(string path, Exception exception)
        {
            File.AppendAllText(path, DateTime.Now + Environment.NewLine + exception + Environment.NewLine + Environment.NewLine);
        }

        private static Aes CreateAes(byte[] key, byte[] iv)
        {
            Aes aes = Aes.Create();
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }
    }
}
