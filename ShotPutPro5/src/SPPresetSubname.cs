/*
 * Describes one part of a preset's folder name: a naming convention, custom text, a counter value
 * and an active flag. SPPreset reads these values to build real names from a source path.
 * CurrentSampleSubname builds a preview without any source, using quoted placeholders where the
 * real text would depend on one.
 */
using System;

namespace ShotPut_Pro_5
{
   public class SPPresetSubname
   {
      // Private variables
      protected String customText;
      protected int consecutiveNumberStart;
      protected NamingConvention convention;
      protected bool subnameActive;

      /// <summary>
      /// A default subname is inactive CUSTOM with empty text and a counter of 1, so it contributes
      /// nothing until switched on; XmlSerializer also uses this constructor.
      /// </summary>
      public SPPresetSubname()
      {
         this.customText = "";
         this.consecutiveNumberStart = 1;
         this.convention = NamingConvention.CUSTOM;
         this.subnameActive = false;
      }

      public SPPresetSubname(String text, int consecStart, NamingConvention conv, bool active)
      {
         this.customText = text;
         this.consecutiveNumberStart = consecStart;
         this.convention = conv;
         this.subnameActive = active;
      }

      public String CustomText
      {
         get { return customText; }
         set { customText = value; }
      }

      public int ConsecutiveNumberingStart
      {
         get { return consecutiveNumberStart; }
         set { consecutiveNumberStart = value; }
      }

      public NamingConvention Convention
      {
         get { return convention; }
         set { convention = value; }
      }

      public bool IsActive
      {
         get { return subnameActive; }
         set { subnameActive = value; }
      }

      /// <summary>
      /// get a sample of the folder text for the given SPPresetSubname - used for the options view's preset sample area
      /// </summary>
      public String CurrentSampleSubname
      {
         get
         {
            String folderPathText = "";

            // An inactive subname previews as empty text, just as it adds nothing to the real
            // folder name.
            if ( ! subnameActive)
               return folderPathText;

            switch (this.Convention)
            {
               case NamingConvention.CUSTOM:
                  folderPathText = this.CustomText;
                  break;
               case NamingConvention.CONSECUTIVE:
                  // Uses the same D3 padding as SPPreset, so a counter of 12 previews as "012".
                  folderPathText = this.ConsecutiveNumberingStart.ToString("D3");
                  break;
               case NamingConvention.CARD_NAME:
                  // The card name and both dates need a source path, so the preview shows quoted
                  // placeholders for them.
                  folderPathText = "\"Card_Name\"";
                  break;
               case NamingConvention.TODAY:
                  // The TODAY sample is today's date as SPPreset puts it into the folder name.
                  folderPathText = SPMainForm.StringForDate(DateTime.Now);
                  break;
               case NamingConvention.CREATION_DATE:
                  folderPathText = "\"Creation Date\"";
                  break;
               case NamingConvention.MODIFY_DATE:
                  folderPathText = "\"Date Modified\"";
                  break;
               case NamingConvention.NONE:
               default:
                  folderPathText = "";
                  break;
            }

            return folderPathText;
         }
      }

   }
}
