using System;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GalveVio
{
    public class ELBEROSafeFileHandling
    {
        //Windows CreateFile dwFlagsAndAttributes constants, specifies a file that does not have any other attributes set.
        public const short FILE_ATTRIBUTE_NORMAL = 0x80;

        //Windows constant that value be returned if CreateFile fails
        public const short INVALID_HANDLE_VALUE = -1;

        //Windows CreateFile dwDesiredAccess, read access to the file.
        public const uint GENERIC_READ = 0x80000000;

        //Windows CreateFile dwDesiredAccess, write access to the file.
        public const uint GENERIC_WRITE = 0x40000000;

        //Windows CreateFile dwCreationDisposition, creates a new file.The function fails if a specified file exists.
        public const uint CREATE_NEW = 1;

        //Windows CreateFile dwCreationDisposition, creates a new file, always.
        //If a file exists, the function overwrites the file, clears the existing attributes, combines the specified file attributes,
        //and flags with FILE_ATTRIBUTE_ARCHIVE, but does not set the security descriptor that the SECURITY_ATTRIBUTES structure specifies.
        public const uint CREATE_ALWAYS = 2;

        //Windows CreateFile dwCreationDisposition, opens a file. The function fails if the file does not exist.
        public const uint OPEN_EXISTING = 3;

        //Windows CreateFile dwCreationDisposition, opens a file, always. If the file does not exist, it is created.
        public const uint OPEN_ALWAYS = 4;

        //Creates a SafeFileHandle object from the WIN32 API
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, IntPtr lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, IntPtr hTemplateFile);

        //goes through .NET IO to safely create the stream in a tryCatch block...slows the UI a bit.
        public static FileStream fileStreamForPath(String path, FileMode mode, FileAccess access)
        {
            FileStream retval = null;

            try
            {
                retval = new FileStream(path, mode, access);
            }
            catch (Exception)
            {
                try
                {
                    uint native_access = ELBEROSafeFileHandling.GENERIC_READ;
                    uint native_mode = ELBEROSafeFileHandling.OPEN_EXISTING;

                    if (access == FileAccess.Read)
                    {
                        native_access = ELBEROSafeFileHandling.GENERIC_READ;
                        native_mode = ELBEROSafeFileHandling.OPEN_EXISTING;
                    }
                    else
                    {
                        native_access = access == FileAccess.ReadWrite ? ELBEROSafeFileHandling.GENERIC_READ | ELBEROSafeFileHandling.GENERIC_WRITE : ELBEROSafeFileHandling.GENERIC_WRITE;
                        // FileMode's values from CreateNew to Truncate are CreateFile's dispositions;
                        // Append opens the file as it is and writes at its end.
                        native_mode = mode == FileMode.Append ? ELBEROSafeFileHandling.OPEN_ALWAYS : (uint)mode;
                    }

                    SafeFileHandle handle = CreateFile(@"\\?\" + path, native_access, 0, IntPtr.Zero, native_mode, 0, IntPtr.Zero);
                    retval = new FileStream(handle, access);
                    if (mode == FileMode.Append)
                        retval.Seek(0, SeekOrigin.End);
                }
                catch
                {
                    Console.WriteLine("Could not create file handle to: " + path);
                }
            }

            return retval;
        }
    }
}
