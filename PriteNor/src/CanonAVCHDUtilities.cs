/*
 * Identifies Canon AVCHD media by path: a file belongs to this volume type only when its full,
 * upper-cased path contains PRIVATE\AVCHD\BDMV\STREAM and ends in .MTS, while the title and volume
 * type are fixed values.
 */
using System;
using System.IO;

namespace PriteNor
{
	/// <summary>
	/// Summary description for Canon AVCHD Utilities.
	/// </summary>
	public class CanonAVCHDUtilities : AVCHDUtilities
	{
		#region Initialization
		public CanonAVCHDUtilities() { }
		
		static public CanonAVCHDUtilities Utility() {
			return new CanonAVCHDUtilities();
		}
		
		#endregion
		
		#region Public Properties
		//-----------------------------------------------------------------------------
		public override string VolumeTitle {
			get { return "Canon AVCHD"; }
		}

		//-----------------------------------------------------------------------------
		public override VolumeType VolumeType {
			get { return VolumeType.CANON_AVCHD; }
		}

		#endregion
		
		#region Public Methods
		//-----------------------------------------------------------------------------
		public override bool FilePathMatchesVolumeStructure(string filePath)
		{
			FileInfo filePathInfo = new FileInfo(filePath);
			
			// FullName resolves a relative path against the current directory, and upper-casing
			// plus mapping the platform separator to a backslash make both tests case-insensitive
			// on any platform.
			string upperPath = filePathInfo.FullName.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
			
			// AVCHD  sec/vid/mov files are under a directory called /PRIVATE/AVCHD/BDMV/STREAM
			if (upperPath.Contains("\\PRIVATE\\AVCHD\\BDMV\\STREAM") == false) {
				return false;
			}
			
			// AVCHD  video ends in .MTS
			if (upperPath.EndsWith(".MTS") == true) {
				return true;
			}
			
			return false;
		}

		#endregion
	}
}
