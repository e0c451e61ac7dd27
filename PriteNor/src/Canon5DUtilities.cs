using System;
using System.IO;
using System.Collections.Generic;

namespace PriteNor
{
	/// <summary>
	/// Summary description for Canon5DUtilities.
	/// </summary>
	public class Canon5DUtilities : VolumeUtilities
	{
		#region Initialization
		public Canon5DUtilities() { }
		
		static public Canon5DUtilities Utility()
		{
			return new Canon5DUtilities();
		}
		
		#endregion
		
		#region Public Properties
		//-----------------------------------------------------------------------------
		public override string VolumeTitle {
			get { return "Canon EOS"; }
		}

		//-----------------------------------------------------------------------------
		public override VolumeType VolumeType {
			get { return VolumeType.CANON_5D; }
		}

		#endregion
		
		#region Public Methods
		//-----------------------------------------------------------------------------
		public override bool VolumeDriveHasVideoFiles(string drivePath)
		{
			// Only .MOV files under a \DCIM\ folder count as video for this card type.
			return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, "\\DCIM\\", false, ".MOV");
		}

		//-----------------------------------------------------------------------------
		public override bool FilePathMatchesVolumeStructure(string filePath)
		{
			// Upper-casing makes both tests case-insensitive.
			string upperPath = filePath.ToUpper().Replace(Path.DirectorySeparatorChar, '\\');
			
			// Canon+5D  sec/vid/mov files are under a directory called /DCIM
			if (upperPath.Contains("\\DCIM\\") == false) {
				return false;
			}
			
			// Canon+5D  video ends in .MOV
			if (upperPath.EndsWith(".MOV") == false) {
				return false;
			}
			
			return true;
		}

		//-----------------------------------------------------------------------------
		public override bool DriveMatchesVolumeStructure(DriveInfo drive)
		{	
			// Check to see if directory /DCIM exists under root
			string dcimPath = Path.Combine(drive.Name, "DCIM");
			// Both DCIM and MISC must exist at the root for the card to match.
			if (Directory.Exists(dcimPath) == false) {
				return false;
			}
			
			// Check to see if directory /MISC exists under root
			string miscPath = Path.Combine(drive.Name, "MISC");
			if (Directory.Exists(miscPath) == false) {
				return false;
			}
			return true;
		}

		//-----------------------------------------------------------------------------
		public override bool ReformatDrivePath(string drivePath)
		{
			try {			
				// Always works from the root of the card, whatever subfolder was passed in.
				DriveInfo sourceDrive = new DriveInfo(new DirectoryInfo(drivePath).Root.Name);
				DirectoryInfo sourceDirectory = new DirectoryInfo(sourceDrive.Name);
				
				// Only files are removed, and only those whose path contains \DCIM\ in that exact
				// case. Folders and files elsewhere stay. The first exception stops the loop and
				// returns false, and files already deleted stay deleted.
				foreach (string filePath in Directory.GetFiles(sourceDirectory.FullName, "*.*", SearchOption.AllDirectories)) {
					if (filePath.IndexOf("\\DCIM\\") != -1) {
						// Since this is an EOS card we are better off deleting files then trying
						// to format the volume using standard API's 
						File.Delete(filePath);
					}
				}
			}
			catch {
				return false;
			}
			return true;
		}

		//-----------------------------------------------------------------------------
		public override string StartTimecodeForVideoFile(string videoFilePath)
		{
			FileInfo videoFile = new FileInfo(videoFilePath);
			// Returns null whenever the clip or its thumbnail side file is missing, rather than a
			// guessed timecode.
			if (videoFile.Exists == false) {
				return null;
			}
			
			string dataFilePath = DataFilePathForVideoFile(videoFilePath);
			if (dataFilePath == null) {
				return null;
			}
			if (File.Exists(dataFilePath) == false) {
				return null;
			}
			return StartTimecodeFromThumbnailFile(new FileInfo(dataFilePath));
		}

		//-----------------------------------------------------------------------------
		public override string DataFilePathForVideoFile(string videoFilePath)
		{
			// Create file path for associated thumbnail file
			FileInfo thumbnailFile = CanonThumbnailFileForVideo(new FileInfo(videoFilePath));
			
			// Check to see if thumbnail exists and give back null if it does not exist
			if (File.Exists(thumbnailFile.FullName) == false) {
				// The thumbnail path is always derived, so null here means that file is not on
				// disk.
				return null;
			}
			return thumbnailFile.FullName;
		}

		//-----------------------------------------------------------------------------
		public override List<FileInfo> OrderVolumeVideoFiles(List<FileInfo> videoFiles)
		{
			// Insertion sort on the number after the first underscore. For example, X_0012_Y.MOV
			// gives 12. The second '_'-separated part must parse as a whole integer.
			List<FileInfo> orderedVideoFiles = new List<FileInfo>();
			
			// A name without a numeric second part throws. The partial order is then discarded and
			// the whole list is ordered by modification date instead.
			try {
				foreach (FileInfo videoFile in videoFiles) {

					string[] videoFileNameComponents = Path.GetFileNameWithoutExtension(videoFile.Name).Split('_');
					
					// Get out the actual file number
					int videoStemOne = Convert.ToInt32(videoFileNameComponents[1]);
					
					int index = 0;
					// Finds the first entry with a strictly larger number. Equal numbers land
					// after existing ones, so ties keep their input order.
					foreach (FileInfo orderedVideoFile in orderedVideoFiles) {
					
						string[] orderedVideoFileNameComponents = Path.GetFileNameWithoutExtension(orderedVideoFile.Name).Split('_');
						int videoStemTwo = Convert.ToInt32(orderedVideoFileNameComponents[1]);
						
						// If the file we are inserting is in numeric order we break
						// so this videoFile is inserted at the current index
						if (videoStemOne < videoStemTwo) {
							break;
						}
						index++;
					}
					
					// If we haven't put a file in the ordered list yet, or we have reached the end 
					// then we add the file to the end of the list
					if (orderedVideoFiles.Count < 1 || index >= orderedVideoFiles.Count) {
						orderedVideoFiles.Add(videoFile);
					}
					// Otherwise, we insert the file as per what has been setup above
					else {
						orderedVideoFiles.Insert(index, videoFile);
					}
				}
			}
			catch {
				// If we couldn't order files in for this format, we revert to the default sorting method used
				orderedVideoFiles = FileUtilities.OrderFilePathsByModificationDate(videoFiles);
			}
			
			return orderedVideoFiles;
		}

		//-----------------------------------------------------------------------------
		public override GraphFilter VideoFileSourceFilter()
		{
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
			// Audio returns null, not an empty list like the video filters, so callers must handle
			// both.
			return null;
		}
		#endregion
		
		#region Static Methods
		//-----------------------------------------------------------------------------
		static public FileInfo CanonThumbnailFileForVideo(FileInfo videoFile)
		{
			// Cannon 5D stores its thumbnails in the same directory as the actual video file.
			// The thumbnail file always has the same name (except for the extension) as the video file
			string thumbnailFilePath = videoFile.FullName;
			// Swaps the extension for .THM in the full path. For example, ...\X_0012.MOV becomes
			// ...\X_0012.THM.
			thumbnailFilePath = Path.ChangeExtension(thumbnailFilePath, ".THM");
			
			return new FileInfo(thumbnailFilePath);
		}

		//-----------------------------------------------------------------------------
		static public DateTime ExtractDateFromThumbnailFile(FileInfo thumbnail)
		{
			// The current time is the fallback for a missing file or when no date is found, so
			// callers cannot tell a failed read from a real date.
			DateTime extractedDate = DateTime.Now;

			if (thumbnail.Exists == false) {
				return extractedDate;
			}
			
			// Get the actual bytes from the Thumbnail file
			byte[] thumbnailBytes = FileUtilities.BytesForFile(thumbnail.FullName);
			
			List<byte> bytesList = new List<byte>(thumbnailBytes);
			
			try {
				int byteIndex = 0;
				// Slides a 19-byte window, the length of yyyy:MM:dd HH:mm:ss, over every offset
				// and takes the first match. GetRange throws once fewer than 19 bytes remain, and
				// the empty catch ends the scan there.
				for (byteIndex = 0;byteIndex < bytesList.Count;byteIndex++) {
					List<byte> byteRange = bytesList.GetRange(byteIndex, 19);
					// ASCII decoding gives one character per byte, so each window decodes to
					// exactly 19 characters.
					string byteRangeText = ConversionUtilities.BytesToAsciiText(byteRange.ToArray());
					bool dateMatches = DoesStringMatchDateFormat(byteRangeText);
					if (dateMatches == true) {
						return CreateDateTimeFromExtractedDate(byteRangeText);
					}
				}
			}
			catch {
			}
			
			// Try and match a string that matches the following format
			// 2008:05:16 08:56:58
			return extractedDate;
		}

		//-----------------------------------------------------------------------------
		static public DateTime CreateDateTimeFromExtractedDate(string extractedDate)
		{
			try {
				// Fixed offsets for yyyy:MM:dd HH:mm:ss: year 0–3, month 5–6, day 8–9, hour 11–12,
				// minute 14–15, second 17–18.
				int year = Convert.ToInt32(extractedDate.Substring(0,4));
				int month = Convert.ToInt32(extractedDate.Substring(5, 2));
				int day = Convert.ToInt32(extractedDate.Substring(8, 2));
				int hour = Convert.ToInt32(extractedDate.Substring(11, 2));
				int minute = Convert.ToInt32(extractedDate.Substring(14, 2));
				int second = Convert.ToInt32(extractedDate.Substring(17, 2));
				
				return new DateTime(year, month, day, hour, minute, second);
			}
			catch {
			}
			// Any parse failure or out-of-range value falls back to the current time.
			return DateTime.Now;
		}

		//-----------------------------------------------------------------------------
		static public bool DoesStringMatchDateFormat(string extractedDate)
		{
			// Only the six numeric fields and their upper bounds are checked. The separator
			// characters at offsets 4, 7, 10, 13 and 16 are not checked.
			if (extractedDate.Length != 19) {
				return false;
			}
			
			// A field that is not a number makes Convert throw, which counts as no match.
			try {
				string year = extractedDate.Substring(0,4);
				string month = extractedDate.Substring(5, 2);
				string day = extractedDate.Substring(8, 2);
				string hour = extractedDate.Substring(11, 2);
				string minute = extractedDate.Substring(14, 2);
				string second = extractedDate.Substring(17, 2);
				
				if (Convert.ToInt32(year) >= 9999) {
					return false;
				}
				
				if (Convert.ToInt32(month) >= 13) {
					return false;
				}

				if (Convert.ToInt32(day) >= 32) {
					return false;
				}

				if (Convert.ToInt32(hour) >= 25) {
					return false;
				}
				
				if (Convert.ToInt32(minute) >= 61) {
					return false;
				}
				
				if (Convert.ToInt32(second) >= 61) {
					return false;
				}
				
				return true;
			}
			catch {
			}
			
			return false;
		}

		//-----------------------------------------------------------------------------
		static public string StartTimecodeFromVideoFile(FileInfo videoFile)
		{
			return StartTimecodeFromThumbnailFile(CanonThumbnailFileForVideo(videoFile));
		}

		//-----------------------------------------------------------------------------
		static public string StartTimecodeFromThumbnailFile(FileInfo thumbnail)
		{
			try {
				// A thumbnail with no date still yields a timecode, taken from the current time.
				// Null comes only from an exception.
				DateTime extractedDate = ExtractDateFromThumbnailFile(thumbnail);
				return TimecodeUtilities.TimecodeRepresentationForDate(extractedDate);
			}
			catch {
			}
			return null;
		}
		#endregion
	}
}
