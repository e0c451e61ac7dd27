using System;
using System.IO;
using ShotPut_Pro_5;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job A10, manual verify: a file's checksum in each algorithm, two files compared byte by byte.
    /// </summary>
    public class ManualVerifyTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mv" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EachAlgorithmGivesTheKnownDigest()
        {
            SPManualVerifyMethods verify = new SPManualVerifyMethods(Write("a", "123456789"));
            Assert.Equal("25f9e794323b453885f5181f1b624d0b", verify.MD5HashFromFile());
            Assert.Equal("cbf43926", verify.CRCHashFromFile());
            Assert.Equal("15e2b0d3c33891ebb0f1ef609ec419420c20e320ce94c65fbc8c3312448eb225", verify.SHA256HashFromFile());
            Assert.Equal("d9e6762dd1c8eaf6d61b3c6192fc408d4d6d5f1176d0c29169bc24e71c3f274ad27fcd5811b313d681f7e55ec02d73d499c95455b6b5bb503acf574fba8ffe85", verify.SHA512HashFromFile());
        }

        /// <summary>
        /// The second file is "12345678", then the given last character, then the given number of
        /// zero bytes.
        /// </summary>
        [Theory]
        [InlineData('9', 0, true)]
        [InlineData('0', 0, false)]
        [InlineData('9', 1, false)]
        public void FilesAreEqualOnlyWithTheSameBytesAndLength(char last, int zerosAdded, bool equal)
        {
            SPManualVerifyMethods verify = new SPManualVerifyMethods(Write("a", "123456789"));
            Assert.Equal(equal, verify.AreFilesEqualUsingByteByByte(Write("b", "12345678" + last + new string('\0', zerosAdded))));
        }

        /// <summary>
        /// A read that fails (the first bytes of /proc/self/mem can't be read) gives no hash, and
        /// the file is closed again.
        /// </summary>
        [Fact]
        public void FileIsClosedWhenReadingItFails()
        {
            const string unreadable = "/proc/self/mem";
            Assert.Equal("", new SPManualVerifyMethods(unreadable).MD5HashFromFile());
            new FileStream(unreadable, FileMode.Open, FileAccess.Read, FileShare.None).Close();
        }
    }
}
