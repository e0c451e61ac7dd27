/*
 * Computes checksums either by reading a destination file or by hashing memory buffers fed one
 * call at a time. Each run of ThreadPoolCallback sets a ManualResetEventSlim when it ends, so
 * waiting threads can go on. Only MD5, SHA256 and SHA512 get a hash algorithm; any other type sets
 * the event at once and leaves no checksum. The description strings map both ways to
 * VerificationType and are the names stored in checksum XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GalveVio
{
    public class GalveVioVerifier
    {
        #region Types
        //these are in the order you would sort them by
        protected const String md5 = "MD5 Checksum";
        protected const String sha256 = "SHA 256 Checksum";
        protected const String sha512 = "SHA 512 Checksum";
        protected const String crc = "CRC 32 Checksum";
        protected const String srsum = "SR Sum";
        protected const String filesize = "File Size";
        protected const String none = "None";

        /// <summary>
        /// Maps each description to its type, the inverse of VerificationDescription, so a name
        /// read back from a checksum file gives the type that wrote it.
        /// </summary>
        static GalveVioVerifier() 
        {
            TextToVeriType = new Dictionary<String, VerificationType>();
            TextToVeriType.Add(md5, VerificationType.MD5);
            TextToVeriType.Add(sha256, VerificationType.SHA256);
            TextToVeriType.Add(sha512, VerificationType.SHA512);
            TextToVeriType.Add(crc, VerificationType.CRC);
            TextToVeriType.Add(srsum, VerificationType.SR_SUM);
            TextToVeriType.Add(filesize, VerificationType.FILE_SIZE);
            TextToVeriType.Add(none, VerificationType.NONE);
        }

        /// <summary>
        /// Static, so a change through VerificationBufferSize applies to every later file read.
        /// </summary>
        static protected int verificationBufferSize = ELBEROFileReplicator.MEDIUM; //this size for most file systems

        static protected Dictionary<String, VerificationType> TextToVeriType;
        #endregion

        #region Members
        protected HashAlgorithm hasher;
        protected VerificationType verificationType;

        //For verification in ELBERODestinationNode threads
        protected ELBERODestinationNode target;
        
        protected ManualResetEventSlim reset;
        protected String finalVerification;

        //For verification in memory buffer
        protected byte[] buffer;
        protected int bytesInBuffer; 
        #endregion

        #region Init
        /// <summary>
        /// The target's event is cleared here, so threads waiting on it block until this verifier's
        /// pass ends; a target with no event is allowed.
        /// </summary>
        public GalveVioVerifier(VerificationType type, ELBERODestinationNode verificationTarget)
        {
             hasher = AlgorithmForType(type);
             verificationType = type;
             target = verificationTarget;

             reset = verificationTarget.EventTrigger;
             if(reset != null)
                reset.Reset();
        }

        /// <summary>
        /// With no target, ThreadPoolCallback uses the memory-buffer branch.
        /// </summary>
        public GalveVioVerifier(VerificationType type, ManualResetEventSlim reset)
        {
            hasher = AlgorithmForType(type);
            verificationType = type;

            this.reset = reset;
            target = null;
        } 
        #endregion

        #region Verification Methods
        /// <summary>
        /// Fits the thread pool's callback signature; threadContext is not used.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        {
            //bail out
            if (hasher == null)
            {
                if(reset != null)
                    reset.Set();
                return;
            }

            if (target != null)
            {   
                try
                {
                    // The stream is stored on the target and disposed at the end. If no stream can
                    // be made, the read throws and the catch leaves the checksum unset.
                    using (target.Stream = ELBEROSafeFileHandling.fileStreamForPath(target.FullPath, FileMode.Open, FileAccess.Read))
                    {
                        byte[] block = new Byte[verificationBufferSize];
                        int bytesRead = 0;

                        while ((bytesRead = target.Stream.Read(block, 0, block.Length)) > 0)
                        {
                            // On cancel the loop stops but the final block still runs, so a
                            // checksum of the bytes read so far is produced.
                            if (target.StatusValue == ReplicationStatus.CANCELED)
                                break;

                            hasher.TransformBlock(block, 0, bytesRead, block, 0);
                            target.BytesVerified += (UInt64)bytesRead;
                        }

                        // A zero-length final block completes the hash so that hasher.Hash can be
                        // read.
                        hasher.TransformFinalBlock(block, 0, 0);
                        finalVerification = HashToString(hasher.Hash);                    
                    }
                }
                catch
                {
                    // A copy that can't be opened or read keeps no checksum, so it fails verification.
                    Console.WriteLine("Could not verify " + target.FullPath);
                }
            }
            else if (buffer != null)
            {
                // Memory protocol: every LoadBuffer with a positive count followed by a callback
                // feeds one block into the same hasher, and a callback after LoadBuffer(x, 0)
                // finishes the hash. Example: three chunks and then a zero count give one checksum
                // over all three.
                if (bytesInBuffer == 0)
                {
                    hasher.TransformFinalBlock(buffer, 0, 0);
                    finalVerification = HashToString(hasher.Hash);
                }
                else
                {
                    hasher.TransformBlock(buffer, 0, bytesInBuffer, buffer, 0);
                }                
            }

            // Set on every path, including after a failed read, so a waiter is never left blocked
            // by this verifier.
            if (reset != null)
                reset.Set();
        }

        /// <summary>
        /// CRC, SR_SUM, FILE_SIZE and NONE all return null.
        /// </summary>
        public static HashAlgorithm AlgorithmForType(VerificationType type)
        {
            HashAlgorithm hasher = null;

            if (type == VerificationType.MD5)
                hasher = new MD5CryptoServiceProvider();
            else if (type == VerificationType.SHA256)
                hasher = new SHA256CryptoServiceProvider();
            else if (type == VerificationType.SHA512)
                hasher = new SHA512CryptoServiceProvider();

            return hasher;
        }

        /// <summary>
        /// Two lowercase hex digits per byte: MD5 gives 32 characters, SHA256 64 and SHA512 128.
        /// </summary>
        protected String HashToString(byte[] hash)
        {
            StringBuilder sb = new StringBuilder();

            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        } 
        #endregion

        #region For use in memory
        /// <summary>
        /// The array is kept by reference, so the caller must not refill it before the callback for
        /// this chunk has run.
        /// </summary>
        public void LoadBuffer(byte[] newBuffer, int bytesInBuffer)
        {
            buffer = newBuffer;
            this.bytesInBuffer = bytesInBuffer;
        } 
        #endregion

        #region Accessors
        /// <summary>
        /// Null until a hash finishes; the setter lets a caller store a known value.
        /// </summary>
        public String ChecksumValue 
        {
            get 
            {
                return finalVerification;
            }
            set
            {
                finalVerification = value;
            }
        }

        public static int VerificationBufferSize 
        { 
            get
            {
                return verificationBufferSize;
            }
            set
            {
                verificationBufferSize = value;
            }
        }


        /// <summary>
        /// Exact, case-sensitive lookup; any unknown name gives NONE.
        /// </summary>
        public static VerificationType VerificationTypeForString(String algName) 
        {
            VerificationType output;
            
            if(!TextToVeriType.TryGetValue(algName, out output))
                output = VerificationType.NONE;

            return output;
        }

        public static String VerificationDescription(VerificationType type)
        {
            String description = "";
          
            // NONE and any value without a case get "None".
            switch(type)
            {
                case VerificationType.MD5:
                    description = md5;
                    break;
                case VerificationType.SHA256:
                    description = sha256;
                    break;
                case VerificationType.SHA512:
                    description = sha512;
                    break;
                case VerificationType.CRC:
                    description = crc;
                    break;
                case VerificationType.SR_SUM:
                    description = srsum;
                    break;
                case VerificationType.FILE_SIZE:
                    description = filesize;
                    break;
                default:
                    description = none;
                    break;
            }

            return description;
        }

        #endregion
    }
}
