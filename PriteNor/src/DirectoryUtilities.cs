/*
 * Static helpers for folders. They create a folder path that does not collide with an existing
 * one, and search a folder tree, or only one on a removable drive, for paths that end with or
 * contain a fragment. They also filter strings down to characters accepted by
 * validFatDirectoryAscii, clear read-only flags, grant the current Windows user full control, and
 * delete every file in a tree. The removable-drive search delegates to the general search, and
 * both string filters share validFatDirectoryAscii.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections.Generic;

namespace PriteNor {
	public class DirectoryUtilities {
		public DirectoryUtilities ( ) {
		}

		////////////////////////////////////////////////////////////////////////////
		// Directory Stuff
		public static string createUniqueDirectoryPathForPath ( string directoryPath ) {
			string combPath = directoryPath;
			int attemptNum = 2;
			while ( Directory.Exists ( combPath ) )
				combPath = string.Format ( "{0}-{1}", directoryPath, attemptNum++ );
			Directory.CreateDirectory ( combPath );
			return combPath;

		}

		public static bool DirectoryPathHasItemContainingSubPath (
			string directoryPath,
			string subPath,
			bool subPathIsSuffix,
			string extension = null
			) {
			DirectoryInfo folderInfo = new DirectoryInfo ( directoryPath );
			DirectoryInfo parentInfo;
			// list the files that contain this substring:

			FileInfo[] files = folderInfo.GetFiles ( "*.*", SearchOption.AllDirectories );
			List<string> matchingPaths = new List<string> ( );
			foreach ( FileInfo fInfo in files ) {
				parentInfo = fInfo.Directory;
				// Suffix mode ignores case, and a file inside a matching folder adds both the file
				// and the folder. Contains mode is case-sensitive, and a folder match adds only
				// the folder path.
				if (subPathIsSuffix) {
					if ( fInfo.FullName.EndsWith ( subPath, true, null ) )
						matchingPaths.Add ( fInfo.FullName );
					else if ( parentInfo.FullName.EndsWith ( subPath, true, null ) ) {
						matchingPaths.Add ( fInfo.FullName );
						matchingPaths.Add ( parentInfo.FullName );
						}
				} else if ( fInfo.FullName.Contains ( subPath ) )
					matchingPaths.Add ( fInfo.FullName );
				else if ( parentInfo.FullName.Contains ( subPath ) )
					matchingPaths.Add ( parentInfo.FullName );
				}
			if ( matchingPaths.Count < 1 ) {
				return false;
				}
			// With no extension any match is enough. Otherwise at least one collected path, which
			// may be a folder path, must end with the extension, ignoring case.
			if ( extension == null ) {
				return true;
				}
			// extension is specified: see that at least one contains it:
			foreach ( string filename in matchingPaths ) {
				if ( filename.EndsWith ( extension, true, null ) ) {
					return true;
					}
				}
			return false;
			}

		public static bool RemovableDriveHasFilesContainingSubPath (
			string directoryPath,
			string subPath,
			bool subPathIsSuffix,
			string extension = null
			)
		{
			// we'll make sure we have the right dir by getting the root dir name:
			DirectoryInfo folderInfo = new DirectoryInfo ( directoryPath );
			// The drive comes from the root of the given path. A path that is not on a removable
			// drive returns false without being scanned.
			DriveInfo driveInfo = new DriveInfo ( folderInfo.Root.Name );
			if ( driveInfo.DriveType != DriveType.Removable )
				return false;

			return DirectoryPathHasItemContainingSubPath ( directoryPath, subPath, subPathIsSuffix, extension );
		}

		public static string openExplorerBrowser ( string message ) {
			return "";
		}

		/// <summary>
		/// Drops every character that validFatDirectoryAscii rejects: "a:b.txt" becomes "abtxt".
		/// </summary>
		public static string createFatCompliantString ( string input ) {
			string combString = "";
			foreach ( char c in input ) {
				if( validFatDirectoryAscii ( c ) )
					combString += c;
			}
			return combString;
		}

		/// <summary>
		/// Applies the same filter as createFatCompliantString.
		/// </summary>
		public static string RemoveInvalidAsciiCharactersFromString ( string str ) {
			string combString = "";
			foreach ( char c in str ) {
				if ( validFatDirectoryAscii ( c ) )
					combString += c;
			}
			return combString;
		}

		// yep - this is it!
		public static bool validFatDirectoryAscii ( int asciiNum ) {
			/* I'm just making a decision here and calling anything less than 32 an invalid character */
			if( (asciiNum / 32) == 0 ) {
				return false;
			}
			//NOTE: we can use single quotes ' if necessary.
			switch ( asciiNum ) {
				case '\"':
				case '*' :
				case '+' :
				case ',' :
				case '.' :
				case '/' :
				case ':' :
				case ';' :
				case '<' :
				case '=' :
				case '>' :
				case '?' :
				case '[' :
				case '\\':
				case ']' :
				case '|' :
				case 127:
					return false;
			}
			return true;
		}

		public static bool unlockDirectory ( DirectoryInfo dir ) {
			try {
				// Clears the read-only flag on every file in the tree, but not on folders. The
				// first failure stops the loop and returns false.
				foreach ( string file in Directory.GetFiles ( dir.FullName, "*", SearchOption.AllDirectories ) ) {
					FileInfo finfo = new FileInfo ( file );
					finfo.IsReadOnly = false;
				}
			} catch {
				return false;
			}
			return true;
		}

		public static bool addSelfToAccessControlGroupForDirectory ( string directory ) {
			// here we get the current user
			WindowsIdentity wi = WindowsIdentity.GetCurrent ( );
			// and bake a rule:
			FileSystemAccessRule rule = new FileSystemAccessRule ( wi.Name, FileSystemRights.FullControl, AccessControlType.Allow );
			// and apply that rule:
			DirectorySecurity ds = Directory.GetAccessControl ( directory );
			AuthorizationRuleCollection arc = ds.GetAccessRules ( true, true,
			typeof ( NTAccount ) );
			// Adds the rule without replacing existing ones. Errors throw instead of returning
			// false.
			ds.AddAccessRule ( rule );
			Directory.SetAccessControl ( directory, ds );
			return true;
		}

		public static void RemoveAllDirectoryFiles ( DirectoryInfo directory ) {
			try {
				// Deletes files only; the folder tree stays. A file that cannot be deleted is
				// skipped silently.
				foreach ( FileInfo info in directory.GetFiles ( "*.*", SearchOption.AllDirectories ) )
					try { File.Delete ( info.FullName ); } catch { }
			} catch {
			}
		}
	}
}
