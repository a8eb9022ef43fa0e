using System;
using System.IO;
using Xunit;

// The jobs share the device stand-ins' state, and the library its singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Card.Tests
{
    /// <summary>
    /// The card on the stand-ins' reader (stubs/card.h), in a folder of each test's own.
    /// </summary>
    static class StubCard
    {
        public static string Dir;

        /// <summary>Puts a blank card with these serial bytes on the reader, in a new folder.</summary>
        public static void Put(params byte[] serial)
        {
            Dir = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("CARD_STUB_DIR", Dir);
            File.WriteAllBytes(Path.Combine(Dir, "card.bin"), serial);
        }

        public static void Remove()
        {
            File.Delete(Path.Combine(Dir, "card.bin"));
        }

        public static byte[] Block(int block)
        {
            byte[] card = new byte[4 + 1024];
            byte[] file = File.ReadAllBytes(Path.Combine(Dir, "card.bin"));
            Array.Copy(file, card, file.Length);
            byte[] data = new byte[16];
            Array.Copy(card, 4 + block * 16, data, 0, 16);
            return data;
        }

        public static string Text(string name)
        {
            return File.ReadAllText(Path.Combine(Dir, name));
        }

        public static void Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(Dir, name), text);
        }
    }
}
