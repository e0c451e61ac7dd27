/*
 * Writes one block of a buffer to a file stream on a thread-pool thread, records whether it worked
 * and signals an event. Reset points the same writer at the next block and clears the event, so
 * the owner alternates between Reset, queueing the callback and waiting.
 */
using System;
using System.IO;
using System.Threading;

namespace GalveVio
{
    public class GalveVioWriter
    {
        protected FileStream stream;
        protected byte[] buffer;
        protected int offset;
        protected int blockSize;
        protected ManualResetEventSlim reset;
        protected bool success = true;

        public GalveVioWriter(FileStream stream, byte[] buffer, int offset, int blockSize, ManualResetEventSlim reset)
        {
            this.stream = stream;
            this.buffer = buffer;
            this.offset = offset;
            this.blockSize = blockSize;
            this.reset = reset;
        }

        /// <summary>
        /// A failed write is caught and recorded in Success, and the event is set in both cases, so
        /// the waiter always wakes.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        {
            try
            {
                stream.Write(buffer, offset, blockSize);
                success = true;
            }
            catch
            {
                if (stream != null)
                {
                    Console.WriteLine("Failed to write to " + stream.Name);
                }
                success = false;
            }

            reset.Set();
        }

        /// <summary>
        /// The buffer is taken by reference and must stay unchanged until the next callback has
        /// written it.
        /// </summary>
        public void Reset(byte[] buffer, int offset, int blockSize)
        {
            this.buffer = buffer;
            this.offset = offset;
            this.blockSize = blockSize;
            reset.Reset();
        }

        /// <summary>
        /// Empty when there is no stream.
        /// </summary>
        public String WriteLocation
        {
            get
            {
                String location = "";
                if (stream != null)
                    location = stream.Name;
                return location;
            }
        }

        public bool Success
        {
            get
            {
                return success;
            }
        }
    }
}
