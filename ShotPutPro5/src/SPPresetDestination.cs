/*
 * Pairs one destination folder path with an on/off flag; the parameterless constructor lets
 * XmlSerializer rebuild it, and ToString gives the bare path.
 */
using System;

namespace ShotPut_Pro_5
{
   public class SPPresetDestination
   {
      protected String destination;
      protected bool isActive;

      public SPPresetDestination()
      {
      }

      public SPPresetDestination(String destination, bool isActive)
      {
         this.destination = destination;
         this.isActive = isActive;
      }

      public String Path
      {
         get { return destination; }
         set { destination = value; }
      }

      public bool IsActive
      {
         get { return isActive; }
         set { isActive = value; }
      }

      public override string ToString()
      {
         return destination;
      }
   }
}
