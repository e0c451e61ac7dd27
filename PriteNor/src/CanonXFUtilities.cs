/*
 * Recognises Canon XF cards and their clips. A drive matches when a child folder of CONTENTS at
 * its root has CLIPS in its name. A file matches when its path lies under CONTENTS\CLIPS, ends in
 * .MXF and its name contains XF. A clip's data file is an XML sibling whose name stem appears in
 * the clip's name. The source filter and audio filters are null, while video playback gets an
 * empty list.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace PriteNor
{
	/// <summary>
	/// Summary description for Canon XF Utilities.
	/// </summary>
	internal class CanonXFUtilities : VolumeUtilities
	{
		#region Initialization
		public CanonXFUtilities() {
		}
		
		static public CanonXFUtilities Utility() {
			return new CanonXFUtilities();
		}
		
		#endregion
		
		#region Public Properties
		//-----------------------------------------------------------------------------
		public override string VolumeTitle {
			get { return "Canon XF"; }
		}

		//-----------------------------------------------------------------------------
		public override VolumeType VolumeType {
			get { return VolumeType.CANON_XF; }
		}

		#endregion
		
		#region Public Methods
		//-----------------------------------------------------------------------------
		public override bool VolumeDriveHasVideoFiles(string drivePath)
		{
			return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\CONTENTS\\CLIPS", false, ".MXF");
		}

		//-----------------------------------------------------------------------------
		public override bool FilePathMatchesVolumeStructure(string filePath)
		{
			string upperPath = filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
			
			// Canon+XF  sec/vid/mov files are under a directory called /CONTENTS/CLIPS
			if (upperPath.Contains("\\CONTENTS\\CLIPS") == false) {
				return false;
			}
			
			// Canon+XF  video ends in .MXF
			if (upperPath.EndsWith(".MXF") == false) {
				return false;
			}
			
			FileInfo fileInfo = new FileInfo(filePath);
			// Unlike the two checks above, this one uses the name as given, so it is
			// case-sensitive: a name holding only a lower-case xf fails.
			if (fileInfo.Name.Contains("XF") == false) {
				return false;
			}
			
			return true;
		}

		//-----------------------------------------------------------------------------
		public override bool DriveMatchesVolumeStructure(DriveInfo drive)
		{	
			// Check to see if directory /CONTENTS exists under root
			if (Directory.Exists(Path.Combine(drive.Name, "CONTENTS")) == false) {
				return false;
			}
			
			DirectoryInfo contentsDirectory = new DirectoryInfo(Path.Combine(drive.Name, "CONTENTS"));
			bool clipsFolderExists = false;
			// Only the immediate children of CONTENTS are scanned, and a name that merely contains
			// CLIPS is enough; the loop stops at the first hit.
			foreach (DirectoryInfo childFolder in contentsDirectory.GetDirectories("*", SearchOption.TopDirectoryOnly)) {
				if (childFolder.Name.Contains("CLIPS")) {
					clipsFolderExists = true;
					break;
				}
			}
			return clipsFolderExists;
		}

		//-----------------------------------------------------------------------------
		public override string DataFilePathForVideoFile(string videoFilePath)
		{
			FileInfo videoFile = new FileInfo(videoFilePath);
			DirectoryInfo parentDirectory = videoFile.Directory;
			
			// The side file is searched for among siblings only: another file whose name, without
			// its extension, appears inside the video file's name.
			foreach (FileInfo childFile in parentDirectory.GetFiles()) {
				// Skips the video itself, since its own stem is trivially contained in its name.
				if (childFile.Name.Equals(videoFile.Name) == false) {
					// Example: for clip ABC01.MXF, a sibling ABC01.XML has stem ABC01, which is
					// inside the clip's name, so it qualifies; the first qualifying file in
					// GetFiles order is returned.
					if (videoFile.Name.Contains(FileUtilities.FileNameSansFileExtension(childFile))) {
						// The extension compare is case-insensitive, so .xml and .XML both match.
						if (childFile.Extension.ToUpper().Equals(".XML")) {
							if (File.Exists(childFile.FullName)) {
								return childFile.FullName;
							}
						}
					}
				}
			}
			
			// Reached when no sibling qualifies, including when the directory holds only the
			// video.
			return null;
		}

		//-----------------------------------------------------------------------------
		public override GraphFilter VideoFileSourceFilter()
		{
			// Callers must handle null here and in the audio filter list, unlike the empty list
			// given for video playback.
			return null;
		}

		//-----------------------------------------------------------------------------
		public override List<GraphFilter> FiltersForVideoPlayback()
		{
			return new List<GraphFilter>();
		}

		//-----------------------------------------------------------------------------
		public override List<GraphFilter> FiltersForAudioPlayback()
		{
			return null;
		}
		#endregion
	}
}
