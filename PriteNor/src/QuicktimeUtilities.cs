/*
 * Describes plain QuickTime volumes, which the JVC QuickTime type builds on. No folder layout is
 * required: detection only looks for .MOV files, and a file matches on its extension alone, e.g.
 * D:\any\clip.mov.
 */
using System;
using System.IO;

namespace PriteNor
{
    /// <summary>
    /// Plain QuickTime movies: any .MOV file, wherever it is; such a volume has no fixed layout.
    /// </summary>
    public class QuicktimeUtilities : VolumeUtilities
    {
        public QuicktimeUtilities()
        {
        }

        public static new QuicktimeUtilities Utility()
        {
            return new QuicktimeUtilities();
        }

        public override string VolumeTitle
        {
            get
            {
                return "Apple QuickTime";
            }
        }

        public override VolumeType VolumeType
        {
            get
            {
                return VolumeType.APPLE_QUICKTIME;
            }
        }

        public override bool VolumeDriveHasVideoFiles(string drivePath)
        {
            // Here ".MOV" is itself the sub-path, and no extension filter is passed, unlike the
            // calls in the subclasses.
            return DirectoryUtilities.RemovableDriveHasFilesContainingSubPath(drivePath, ".MOV", true);
        }

        public override bool FilePathMatchesVolumeStructure(string filePath)
        {
            // The comparison ignores case, so "clip.mov" and "CLIP.MOV" both match.
            return filePath.EndsWith(".MOV", StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
