// Stands in for QuickSave (CI.QuickSave, a Unity store asset): named roots of key -> JSON value,
// each root in the file "<root>.sd" in a QuickSave folder under Application.persistentDataPath,
// plain JSON or AES-encrypted with a key derived from the settings' password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace CI.QuickSave
{
    public enum SecurityMode { None, Aes }

    public class QuickSaveSettings
    {
        public SecurityMode SecurityMode = SecurityMode.None;
        public string Password = "";
    }

    public static class QuickSaveRoot
    {
        public static bool Exists(string root) { return File.Exists(QuickSaveFile.PathOf(root + ".sd")); }
    }

    public static class QuickSaveRaw
    {
        /// <summary>Deletes that file in the QuickSave folder, if it is there.</summary>
        public static void Delete(string fileName)
        {
            string path = QuickSaveFile.PathOf(fileName);
            if (File.Exists(path)) File.Delete(path);
        }
    }

    /// <summary>Starts from the root's keys already on disk; Commit writes them all back.</summary>
    public class QuickSaveWriter
    {
        readonly string root;
        readonly QuickSaveSettings settings;
        readonly JsonObject data;

        QuickSaveWriter(string root, QuickSaveSettings settings)
        {
            this.root = root;
            this.settings = settings;
            data = QuickSaveRoot.Exists(root) ? QuickSaveFile.Load(root, settings) : new JsonObject();
        }

        public static QuickSaveWriter Create(string root, QuickSaveSettings settings) { return new QuickSaveWriter(root, settings); }

        public QuickSaveWriter Write<T>(string key, T value)
        {
            data[key] = JsonSerializer.SerializeToNode(value, QuickSaveFile.Options);
            return this;
        }

        public void Commit() { QuickSaveFile.Save(root, settings, data); }
    }

    /// <summary>Throws when the root is missing or cannot be opened with these settings.</summary>
    public class QuickSaveReader
    {
        readonly string root;
        readonly JsonObject data;

        QuickSaveReader(string root, QuickSaveSettings settings)
        {
            this.root = root;
            data = QuickSaveFile.Load(root, settings);
        }

        public static QuickSaveReader Create(string root, QuickSaveSettings settings) { return new QuickSaveReader(root, settings); }

        public bool Exists(string key) { return data.ContainsKey(key); }

        public T Read<T>(string key)
        {
            if (!data.TryGetPropertyValue(key, out JsonNode node))
                throw new KeyNotFoundException("Key '" + key + "' does not exist in root '" + root + "'");
            return node == null ? default(T) : node.Deserialize<T>(QuickSaveFile.Options);
        }
    }

    static class QuickSaveFile
    {
        // Public fields only, as Unity serializes (a Vector3's x, y, z; never its computed properties).
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        for (int i = info.Properties.Count - 1; i >= 0; i--)
                            if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
                    }
                }
            }
        };

        static readonly byte[] Salt = Encoding.UTF8.GetBytes("CI.QuickSave stand-in");

        internal static string PathOf(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, "QuickSave", fileName);
        }

        internal static JsonObject Load(string root, QuickSaveSettings settings)
        {
            byte[] bytes = File.ReadAllBytes(PathOf(root + ".sd"));
            if (settings.SecurityMode == SecurityMode.Aes) bytes = Decrypt(bytes, settings.Password);
            return JsonNode.Parse(bytes).AsObject();
        }

        internal static void Save(string root, QuickSaveSettings settings, JsonObject data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data.ToJsonString());
            if (settings.SecurityMode == SecurityMode.Aes) bytes = Encrypt(bytes, settings.Password);
            Directory.CreateDirectory(PathOf(""));
            File.WriteAllBytes(PathOf(root + ".sd"), bytes);
        }

        static byte[] Key(string password)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password ?? "", Salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        // AES-GCM: nonce, then tag, then the cipher text. Another password fails the tag check and throws.
        static byte[] Encrypt(byte[] plain, string password)
        {
            byte[] result = new byte[12 + 16 + plain.Length];
            RandomNumberGenerator.Fill(result.AsSpan(0, 12));
            using (AesGcm aes = new AesGcm(Key(password), 16))
                aes.Encrypt(result.AsSpan(0, 12), plain, result.AsSpan(28), result.AsSpan(12, 16));
            return result;
        }

        static byte[] Decrypt(byte[] data, string password)
        {
            if (data.Length < 28) throw new CryptographicException("Not an encrypted QuickSave root");
            byte[] plain = new byte[data.Length - 28];
            using (AesGcm aes = new AesGcm(Key(password), 16))
                aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), plain);
            return plain;
        }
    }
}
