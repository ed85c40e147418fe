// Stand-in for FTDI's managed wrapper of its D2XX USB driver (FTD2XX_NET) and for the devices
// plugged in. The devices are the lines of the text file that the environment variable
// FTD2XX_DEVICES names, one line a device, the line being its USB description. No variable, or a
// name where no file is, means that no device is plugged in.
using System;
using System.IO;

namespace FTD2XX_NET
   {
   public class FTDI
      {
      public enum FT_STATUS { FT_OK }

      public class FT_DEVICE_INFO_NODE
         {
         public String Description;
         }

      #region (-- Zarizeni --)
      private static String[] Zarizeni()
         {
         String soubor = Environment.GetEnvironmentVariable("FTD2XX_DEVICES");
         return File.Exists(soubor) ? File.ReadAllLines(soubor) : new String[0];
         }
      #endregion
      #region (-- GetNumberOfDevices --)
      public FT_STATUS GetNumberOfDevices(ref UInt32 devcount)
         {
         devcount = (UInt32)Zarizeni().Length;
         return FT_STATUS.FT_OK;
         }
      #endregion
      #region (-- GetDeviceList --)
      public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
         {
         String[] zarizeni = Zarizeni();
         for (int i = 0; i < zarizeni.Length && i < devicelist.Length; i++)
            {
            devicelist[i] = new FT_DEVICE_INFO_NODE { Description = zarizeni[i] };
            }
         return FT_STATUS.FT_OK;
         }
      #endregion
      }
   }
