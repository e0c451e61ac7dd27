/*
 * Holds one drive-detection snapshot: a list of current drives, a list of new drives and a flag
 * for whether the drive set changed, all starting empty or false.
 */
using System.Collections.Generic;
using System.IO;

namespace ShotPut_Pro_5.DriveDetection
{
    public class SPP5DriveDetectionItem
    {

        public List<DriveInfo> CurrentDrives { get; set; }
        public List<DriveInfo> NewDrives { get; set; }
        public bool DrivesHaveChanged { get; set; }

        public SPP5DriveDetectionItem()
        {
            CurrentDrives = new List<DriveInfo>();
            NewDrives = new List<DriveInfo>();
            DrivesHaveChanged = false;

        }
    }
}
