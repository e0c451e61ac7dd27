/*
 * Computes a file's MD5, CRC32, SHA-256 or SHA-512 digest as a lowercase hex string, compares two
 * files byte by byte, and can report progress to a node. Each public hash method stores a new
 * algorithm in a field, then HashFromFile opens the file, streams it through ComputeHash and
 * formats the stored hash with ToString. ComputeHash feeds blocks to that shared algorithm, adds
 * each read count to the node's BytesVerified under a lock, and stops early once Cancel sets the
 * shared flag. Because the algorithm, hash and cancel flag are instance fields, calls on one
 * instance share them.
 */
using System.IO;
using Microsoft.VisualBasic.CompilerServices;
using System.Security.Cryptography;
using GalveVio;
using IMGInterfaceLibrary;

namespace ShotPut_Pro_5
{
    public class SPManualVerifyMethods
    {

        /// <summary>
        /// Result of the last finished ComputeHash; it is null while hashing runs and after a
        /// cancelled run.
        /// </summary>
        protected byte[] hash;

        /// <summary>
        /// Size of the first read in ComputeHash, 102,400 bytes by default; each later buffer takes
        /// the size of the previous read.
        /// </summary>
        private int bufferSize = 1024 * 100;

        protected bool cancel;

        private string fileName;

        private GalveVioNode nodeToVerify;

        private HashAlgorithm hashAlgorithm;

        public SPManualVerifyMethods(string theFileName)
        {
            InitalizeParameters(theFileName);
        }

        public SPManualVerifyMethods(GalveVioNode node)
        {
            nodeToVerify = node;
            // The node's full path is the file that gets hashed, and the node also receives the
            // progress counts.
            InitalizeParameters(nodeToVerify.FullPath);
        }

        private void InitalizeParameters(string theFileName)
        {
            fileName = theFileName;
        }

        private string HashFromFile()
        {
            FileStream fileStream = ELBEROSafeFileHandling.fileStreamForPath(fileName, FileMode.Open, FileAccess.Read);
            // The error text is returned in place of a hash when the file can't be opened or read.
            // Callers comparing results can tell them apart only by their content.
            if (fileStream == null) { return "Error! Could not read file."; }

            try
            {
                ComputeHash(fileStream);
                // ToString formats the hash field that ComputeHash has just stored.
                return ToString();
            }
            catch
            {
                return "Error! Could not read file.";
            }
            finally
            {
                fileStream.Close();
            }
        }

        public string MD5HashFromFile()
        {
            this.hashAlgorithm = new MD5CryptoServiceProvider();
            return HashFromFile();
        }

        public string CRCHashFromFile()
        {
            this.hashAlgorithm = new CRC32();
            return HashFromFile();
        }

        public string SHA256HashFromFile()
        {
            hashAlgorithm = new SHA256CryptoServiceProvider();
            return HashFromFile();
        }

        public string SHA512HashFromFile()
        {
            hashAlgorithm = new SHA512CryptoServiceProvider();
            return HashFromFile();
        }

        public bool AreFilesEqualUsingByteByByte(string fileName2)
        {
            bool returnValue = true;

            try
            {
                using (FileStream fileStream1 = ELBEROSafeFileHandling.fileStreamForPath(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (FileStream fileStream2 = ELBEROSafeFileHandling.fileStreamForPath(fileName2, FileMode.Open, FileAccess.Read))
                    {
                        // Read and compare file a byte at a time.
                        byte[] fileStream1Data = new byte[1024];
                        byte[] fileStream2Data = new byte[1024];
                        int readCount;
                        // Files of different lengths are unequal without any data being read.
                        if (fileStream1.Length != fileStream2.Length) { return false; }
                        while (((readCount = fileStream1.Read(fileStream1Data, 0, fileStream1Data.Length)) > 0) && (returnValue != false))
                        {
                            // The second file is read for as many bytes as the first produced, and
                            // the outer loop ends at the first mismatch through returnValue.
                            fileStream2.Read(fileStream2Data, 0, readCount);
                            for (int i = 0; i < readCount; i++)
                            {
                                if (fileStream1Data[i] != fileStream2Data[i])
                                {
                                    returnValue = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception counts as not equal, including a null stream from the helper,
                // whose Length access then throws.
                return false;
            }
            return returnValue;
        }

        public byte[] ComputeHash(Stream stream)
        {

            // With no algorithm set, as when this is called directly before any hash method, an
            // empty array comes back and hash keeps its old value.
            if (hashAlgorithm == null)
            {
                return new byte[0];
            }

            cancel = false;
            hash = null;

            int count = bufferSize;

            byte[] inputBuffer;

            byte[] outputBuffer;

            int readCount;

            long bytesRead = 0;

            long streamLength = stream.Length;

            inputBuffer = new byte[count];
            // Reading one block ahead lets the loop know whether the block it holds is the last
            // one.
            readCount = stream.Read(inputBuffer, 0, inputBuffer.Length);
            bytesRead += readCount;

            // Verified bytes are added under a lock on the node.
            if (nodeToVerify != null) {
                lock (nodeToVerify) { nodeToVerify.BytesVerified += (ulong)readCount; }
            }

            do
            {
                count = readCount;
                outputBuffer = inputBuffer;
                // With a full first read of 102,400 bytes, the next buffer is also 102,400 bytes.
                inputBuffer = new byte[count];
                readCount = stream.Read(inputBuffer, 0, inputBuffer.Length);

                bytesRead += readCount;

                // Once the read-ahead reaches the end of the stream, the held block is the final
                // one; for an empty file count is 0, so TransformFinalBlock hashes zero bytes and
                // gives the digest of empty input.
                if (readCount == 0)
                {
                    this.hashAlgorithm.TransformFinalBlock(outputBuffer, 0, count);
                }

                else
                {
                    this.hashAlgorithm.TransformBlock(outputBuffer, 0, count, outputBuffer, 0);
                }

                if (nodeToVerify != null) {
                    lock (nodeToVerify) { nodeToVerify.BytesVerified += (ulong)readCount;  }
                }
            }
            while((readCount != 0) && (!cancel));

            // The flag is checked after each block, so a cancelled run leaves hash null and
            // returns null.
            if (cancel)
            {
                hash = null;
                return null;
            }

            // The algorithm's Hash is ready only after TransformFinalBlock has run.
            return hash = hashAlgorithm.Hash;
        }
        public int BufferSize
        {
            get { return bufferSize; }
            set { bufferSize = value; }
        }

        public byte[] Hash
        {
            get { return hash; }
        }

        public void Cancel()
        {
            // ComputeHash clears this flag when it starts, so only a call made while hashing runs
            // stops it.
            cancel = true;
        }

        public override string ToString()
        {
            string output = "";
            // Each byte becomes two lowercase hex digits, for example 10 becomes "0a", so a
            // SHA-256 digest gives 64 characters.
            foreach (byte i in Hash)
            {
                output += i.ToString("x2");
            }
            return output;
        }
    }
}
