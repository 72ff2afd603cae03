/*
 * xUnit creates a new instance for each test and disposes it afterwards, so every test gets its
 * own temp root and its own list of created keys. SetValue and Folder fill these, and Dispose
 * deletes them. Parallel runs are turned off for the assembly because all tests write to the same
 * registry hives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SetupInstall.Tests
{
    // Seeds Mono's registry and temp folders for one test, and removes what it made afterwards
    public abstract class TestSeed : IDisposable
    {
        /// <summary>
        /// Holds only the shallowest key each SetValue had to create. For example, seeding
        /// SOFTWARE\A\B when only SOFTWARE exists records SOFTWARE\A. Keys that already existed,
        /// and values written into them, stay after Dispose.
        /// </summary>
        private readonly List<KeyValuePair<RegistryKey, string>> createdKeys = new List<KeyValuePair<RegistryKey, string>>();
        private readonly string tempRoot = Path.Combine(Path.GetTempPath(), "SetupInstall.Tests", Guid.NewGuid().ToString("N"));

        protected void SetValue(RegistryKey root, string path, string name, object value)
        {
            string[] parts = path.Split('\\');
            for (int i = 1; i <= parts.Length; i++)
            {
                string subPath = string.Join("\\", parts, 0, i);
                using (RegistryKey existing = root.OpenSubKey(subPath))
                {
                    if (existing == null)
                    {
                        createdKeys.Add(new KeyValuePair<RegistryKey, string>(root, subPath));
                        break;
                    }
                }
            }
            using (RegistryKey key = root.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }

        protected static bool KeyExists(RegistryKey root, string path)
        {
            using (RegistryKey key = root.OpenSubKey(path))
            {
                return key != null;
            }
        }

        protected string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(tempRoot, name)).FullName;
        }

        // Writes a minimal PE image: MZ header whose e_lfanew points at "PE\0\0" and the machine field
        protected static void WriteExcel(string folder, ushort machine)
        {
            byte[] image = new byte[70];
            image[0] = (byte)'M';
            image[1] = (byte)'Z';
            image[0x3C] = 64;
            image[64] = (byte)'P';
            image[65] = (byte)'E';
            // Stored little-endian, so 0x8664 puts 0x64 at 68 and 0x86 at 69. Bytes 66 and 67 stay
            // zero to end the signature.
            image[68] = (byte)(machine & 0xFF);
            image[69] = (byte)(machine >> 8);
            File.WriteAllBytes(Path.Combine(folder, "EXCEL.EXE"), image);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<RegistryKey, string> created in createdKeys)
            {
                // Trees are deleted in the order they were recorded and without throwing on a
                // missing key, so an entry already removed by the code under test, or inside an
                // earlier tree, is skipped.
                created.Key.DeleteSubKeyTree(created.Value, false);
            }
            if (Directory.Exists(tempRoot))
            {
                Directory.Delete(tempRoot, true);
            }
        }
    }
}
