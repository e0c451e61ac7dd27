/*
 * Holds a naming preset: three subnames (prefix, original, suffix) that build a folder name, a
 * list of destination folders that can each be switched on or off, an active flag and a key kept
 * in DBPrimaryKey. CompleteFolderPath turns each active subname into text for a given source path
 * through TextForSubNameAndSourcePath and joins the three parts with no separator.
 * IncrementCountIfNecessary then advances every consecutive counter. Destinations are added only
 * when their path is not already listed, and ActiveDestinations returns the paths of the
 * switched-on ones. The static methods write presets to XML files and read them back, and map
 * naming conventions to the integers 0 to 6 and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ShotPut_Pro_5
{
   public class SPPreset
   {
      protected string presetName;
      /// <summary>
      /// Order matters here: import drops index 0, and ActiveDestinations returns paths in this
      /// order.
      /// </summary>
      protected List<SPPresetDestination> destinationRoots;
      /// <summary>
      /// The middle part of the folder name; CompleteFolderPath places prefixName before it and
      /// suffixName after it.
      /// </summary>
      protected SPPresetSubname originalName;
      protected SPPresetSubname prefixName;
      protected SPPresetSubname suffixName;
      protected bool active;

      // internal variable to store ID in database; we don't want this to be edited by the client though
      protected int dbPrimaryKey;

      //
      // Constructors
      //

      public SPPreset()
      {
          presetName = "Default Preset";
          // With a three-digit counter starting at 1 and prefix and suffix inactive, a new
          // preset's folder name comes out as "001".
          originalName = new SPPresetSubname("Offload Folder", 1, NamingConvention.CONSECUTIVE, true);
          prefixName = new SPPresetSubname();
          suffixName = new SPPresetSubname();
          active = true;
          dbPrimaryKey = 0;
         destinationRoots = new List<SPPresetDestination>();
          
          // store desktop as the default dest
          String desktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
         // A new preset always has the desktop as one active destination. Import removes it again
         // after deserializing.
         destinationRoots.Add(new SPPresetDestination(desktopPath, true));
      }
      
      //
      // properties
      //

      public String PresetName
      {
         get { return presetName; }
         set { presetName = value; }
      }

        public SPPresetSubname OriginalName
        {
            get { return originalName; }
            set { originalName = value; }
        }

        public SPPresetSubname PrefixName
        {
            get { return prefixName; }
            set { prefixName = value; }
        }

        public SPPresetSubname SuffixName
        {
            get { return suffixName; }
            set { suffixName = value; }
        }

      public bool IsActive
      {
         get { return active; }
         set { active = value; }
      }

      public List<SPPresetDestination> DestinationRoots
      {
         get { return destinationRoots; }
         set { destinationRoots = value; }
      }

      public bool AddDestination(String path)
      {
          bool added;

          added = false;
          // A path is added only if it names an existing folder, so a missing path or a file path
          // returns false.
          if ( Directory.Exists(path) )
          {
              bool duplicate;

              duplicate = false;
              foreach (SPPresetDestination d in destinationRoots)
              {
                  // The comparison is exact and case-sensitive, so "D:\Cards" and "d:\cards" both
                  // get added.
                  if (d.Path.Equals(path))
                  {
                      duplicate = true;
                      break;
                  }
              }
              
              if (! duplicate)
              {
                  this.destinationRoots.Add(new SPPresetDestination(path, true));
                  added = true;
              }
          }

          return added;
      }

      /// <summary>
      /// Unlike the string overload, this does not check that the folder exists, and it stores the
      /// given object itself, so later changes to that object show up in the preset.
      /// </summary>
      public bool AddDestination(SPPresetDestination destination)
      {

         bool added;

         added = false;
         bool duplicate;

         duplicate = false;
         foreach (SPPresetDestination d in destinationRoots)
         {
            if (d.Path.Equals(destination.Path))
            {
               duplicate = true;
               break;
            }
         }

         if (!duplicate)
         {
            this.destinationRoots.Add(destination);
            added = true;
         }

         return added;
      }

      public void RemoveDestination(SPPresetDestination dest)
      {
         // SPPresetDestination does not override Equals, so only the same instance is removed; a
         // separate object with an equal path is not.
         this.destinationRoots.Remove(dest);
      }

      public List<String> ActiveDestinations
      {
         get
         {
            // A new list is built on each call, so changes to it never reach destinationRoots.
            List<String> activeDests = new List<string>();

            foreach (SPPresetDestination d in destinationRoots)
            {
               if (d.IsActive)
                  activeDests.Add(d.Path);
            }

            return activeDests;
         }
      }

      //
      // Database Stuff
      //

      public int DBPrimaryKey
      {
         get { return dbPrimaryKey; }
         set { dbPrimaryKey = value; }
      }

      //
      // Instance Methods
      //

      /// <returns>true if all of the prefix, suffix and original name are NONE</returns>
      public bool AllSubnamesAreNone()
      {
         bool allNone = true;

         // A subname counts only if it is active and its convention is not NONE; for a new preset
         // the original name is active and CONSECUTIVE, so the result is false.
         if (originalName.Convention != NamingConvention.NONE && originalName.IsActive)
            allNone = false;
         if (prefixName.Convention != NamingConvention.NONE && prefixName.IsActive)
            allNone = false;
         if (suffixName.Convention != NamingConvention.NONE && suffixName.IsActive)
            allNone = false;

         return allNone;
      }

        /// <summary>
        /// Assemble the text for a folder path from subnames using an preset to guide
        /// the process of converting the naming convention into words
        /// </summary>
        /// <param name="basePath"></param>
        public String CompleteFolderPath(String basePath)
        {
           StringBuilder pathText = new StringBuilder();

           // Example: prefix active CUSTOM "Cam", original active CONSECUTIVE at 7, suffix
           // inactive gives "Cam" + "007" + "" = "Cam007".
           String prefixSubName = TextForSubNameAndSourcePath(this.PrefixName, basePath);
           String originalSubName = TextForSubNameAndSourcePath(this.OriginalName, basePath);
           String suffixSubName = TextForSubNameAndSourcePath(this.SuffixName, basePath);

           if (prefixSubName != "")
               pathText.Append(prefixSubName);
            if (originalSubName != "")
                pathText.Append(originalSubName);
            if (suffixSubName != "")
                pathText.Append(suffixSubName);

            return pathText.ToString();
        }

        private String TextForSubNameAndSourcePath(SPPresetSubname subname, String sourcePath)
        {
            // An inactive subname yields empty text whatever its convention.
            if (!subname.IsActive)
                return "";

            String folderPathText = "";
            DirectoryInfo dirInfo = null;

            // dirInfo is set only for an existing folder; files and missing paths leave it null,
            // and the card-name and date cases branch on that.
            if (Directory.Exists(sourcePath))
            {
                dirInfo = new DirectoryInfo(sourcePath);
            }

            switch (subname.Convention)
            {
                case NamingConvention.CUSTOM:
                    folderPathText = subname.CustomText;
                    break;
                case NamingConvention.CONSECUTIVE:
                    // D3 pads to at least three digits: 7 becomes "007", while 1234 stays "1234".
                    folderPathText = subname.ConsecutiveNumberingStart.ToString("D3");
                    break;
                case NamingConvention.TODAY:
                    folderPathText = SPMainForm.StringForDate(DateTime.Now);
                    break;
                case NamingConvention.CARD_NAME:
                    // is it a directory?
                    if (dirInfo == null)
                    {
                        // is it a file - use the name of its drive as label
                        if (File.Exists(sourcePath))
                        {
                            // For a file source, the name is the volume label of the drive whose
                            // root holds the file.
                            DriveInfo d = new DriveInfo(Path.GetPathRoot(sourcePath));
                            folderPathText = d.VolumeLabel;
                        }
                        else
                        {
                            folderPathText = "";
                        }
                    }
                    else
                    {
                        // The folder's own name is the default, and it is replaced only when the
                        // folder is exactly the root of an attached drive whose volume label is
                        // not empty.
                        folderPathText = dirInfo.Name;
                        List<DriveInfo> attachedDrives = SPMainForm.GetAttachedDrives();
                        foreach (DriveInfo d in attachedDrives)
                        {
                            // This is a plain string comparison of full paths, so only a drive's
                            // root folder matches, not a folder inside it.
                            if (d.RootDirectory.FullName == dirInfo.FullName)
                            {
                                if (d.VolumeLabel.CompareTo("") != 0)
                                    folderPathText = d.VolumeLabel;
                                break;
                            }
                        }
                    }
                    break;
                case NamingConvention.CREATION_DATE:
                    // A file source gives the file's own date; a path that is neither a folder
                    // nor a file gives no text, as with the card name.
                    if (dirInfo != null)
                        folderPathText = SPMainForm.StringForDate(dirInfo.CreationTime);
                    else if (File.Exists(sourcePath))
                        folderPathText = SPMainForm.StringForDate(File.GetCreationTime(sourcePath));
                    break;
                case NamingConvention.MODIFY_DATE:
                    if (dirInfo != null)
                        folderPathText = SPMainForm.StringForDate(dirInfo.LastWriteTime);
                    else if (File.Exists(sourcePath))
                        folderPathText = SPMainForm.StringForDate(File.GetLastWriteTime(sourcePath));
                    break;
                case NamingConvention.NONE:
                default:
                    // NONE and any unlisted value give empty text, which CompleteFolderPath then
                    // leaves out.
                    folderPathText = "";
                    break;
            }

            return folderPathText;
        }

        public void IncrementCountIfNecessary()
        {
            // Counters advance whether or not the subname is active, so a counter at 7 gives "008"
            // on the next CompleteFolderPath.
            if (this.PrefixName.Convention == NamingConvention.CONSECUTIVE)
                this.PrefixName.ConsecutiveNumberingStart += 1;
            if (this.OriginalName.Convention == NamingConvention.CONSECUTIVE)
                this.OriginalName.ConsecutiveNumberingStart += 1;
            if (this.SuffixName.Convention == NamingConvention.CONSECUTIVE)
                this.SuffixName.ConsecutiveNumberingStart += 1;
        }

        //
        // Class Methods
        //

        public static bool ExportPresetToLocation(SPPreset preset, String path)
        {
           bool wasSuccessful = true;

            // debug statement to see if the preset row is really getting here:
           Console.WriteLine(preset.DestinationRoots.Count);

           // export file
           try
           {
              // StreamWriter creates or overwrites the file at path, and any exception while
              // writing makes the method return false.
              XmlSerializer serializer = new XmlSerializer(typeof(SPPreset));
              StreamWriter streamWriter = new StreamWriter(path);
              serializer.Serialize(streamWriter, preset);
              streamWriter.Close();
           }
           catch
           {
              wasSuccessful = false;
           }

           return wasSuccessful;
        }

        public static SPPreset ImportPresetFromLocation(String path)
        {
           SPPreset preset = null;
           StreamReader streamReader = null;

           // import file
           try
           {
              XmlSerializer serializer = new XmlSerializer(typeof(SPPreset));
              streamReader = new StreamReader(path);
              XmlReaderSettings readerSettings = new XmlReaderSettings();
              // With DTDs prohibited, a document that contains one throws XmlException, which the
              // catch below turns into a null result; with the resolver set to null, no external
              // resources are fetched.
              readerSettings.DtdProcessing = DtdProcessing.Prohibit;
              readerSettings.XmlResolver = null;
              XmlReader xmlReader = XmlReader.Create(streamReader, readerSettings);
              preset = new SPPreset();
              preset.DestinationRoots.Clear();
              
              preset = (SPPreset)serializer.Deserialize(xmlReader);
              // The serializer adds the file's destinations after the desktop one that the
              // constructor gave, so that one goes.
              preset.DestinationRoots.RemoveAt(0);
              xmlReader.Close();
              streamReader.Close();
              // The key read from the file is reset to 0, so the imported preset does not carry it
              // over.
              preset.DBPrimaryKey = 0;
           }
           catch
           {
              preset = null;
              // A file that is not a preset is closed again.
              if (streamReader != null) { streamReader.Close(); }
           }

           return preset;
        }

        /// <summary>
        /// This is the inverse of ConventionForInt: NONE and any unlisted value map to 0.
        /// </summary>
        public static int IntForConvention(NamingConvention c)
        {
           int retVal = 0;

           switch (c)
            {
                case NamingConvention.CUSTOM:
                    retVal = 1;
                    break;
                case NamingConvention.CARD_NAME:
                    retVal = 2;
                    break;
                case NamingConvention.CONSECUTIVE:
                    retVal = 3;
                    break;
                case NamingConvention.TODAY:
                    retVal = 4;
                    break;
                case NamingConvention.CREATION_DATE:
                    retVal = 5;
                    break;
                case NamingConvention.MODIFY_DATE:
                    retVal = 6;
                    break;
                case NamingConvention.NONE:
                default:
                    retVal = 0;
                    break;
            }

            return retVal;
        }

        public static NamingConvention ConventionForInt(int i)
        {
           NamingConvention c = NamingConvention.NONE;

            // Any integer outside 1 to 6, such as 7 or -1, maps to NONE.
            switch (i)
            {
                case 1:
                    // Custom
                    c = NamingConvention.CUSTOM;
                    break;
                case 2:
                    // Card Name
                    c = NamingConvention.CARD_NAME;
                    break;
                case 3:
                    // Consecutive
                    c = NamingConvention.CONSECUTIVE;
                    break;
                case 4:
                    // Today
                    c = NamingConvention.TODAY;
                    break;
                case 5:
                    // Creation Date
                    c = NamingConvention.CREATION_DATE;
                    break;
                case 6:
                    // Modification Date
                    c = NamingConvention.MODIFY_DATE;
                    break;
                case 0:
                default:
                    c = NamingConvention.NONE;
                    break;
            }

            return c;
        }
    }
}
