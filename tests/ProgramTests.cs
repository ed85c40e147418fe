/*
 * Runs the built console program end to end under the Unix script utility so that it sees a
 * terminal, types keys into it and checks the screen text it prints. Each call describes the
 * plugged-in devices as lines of a temporary file whose path goes in FTD2XX_DEVICES, which the
 * device stub reads. After the run, the file's contents are appended after "SOUBOR:" so tests can
 * check what ended up in it, and the file is deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FTDI_programmer.Tests
   {
   public class ProgramTests
      {
      #region (-- Spustit --)
      /// <summary>
      /// Starts the built program in a pseudo-terminal in the given folder, with the given lines as
      /// the devices plugged in (null: no device file), types the keys and returns the screen.
      /// </summary>
      private static String Spustit(String[] zarizeni, String klavesy, String slozka = null, bool cmd = true)
         {
         String vystup = AppContext.BaseDirectory;
         // A fresh GUID name keeps parallel tests from sharing a device file; with zarizeni null
         // no file is written, so the stub reports no device.
         String soubor = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
         if (zarizeni != null) { File.WriteAllLines(soubor, zarizeni); }
         ProcessStartInfo info = new ProcessStartInfo("script");
         info.ArgumentList.Add("-qec");
         // -q hides script's own messages, -e passes on the child's exit code, -c gives the
         // command, and /dev/null throws the typescript away.
         info.ArgumentList.Add("dotnet " + Path.Combine(vystup, "FTDI_programmer.dll"));
         info.ArgumentList.Add("/dev/null");
         info.WorkingDirectory = slozka ?? vystup;
         info.RedirectStandardInput = true;
         info.RedirectStandardOutput = true;
         info.Environment["FTD2XX_DEVICES"] = soubor;
         // The stubs folder goes in front of PATH so tools there are found first; with cmd false
         // PATH is left unchanged.
         if (cmd) { info.Environment["PATH"] = Path.Combine(vystup, "stubs") + ":" + info.Environment["PATH"]; }
         using (Process process = Process.Start(info))
            {
            process.StandardInput.Write(klavesy);
            process.StandardInput.Flush();
            var cteni = process.StandardOutput.ReadToEndAsync();
            // If the output has not ended within 60 seconds the whole process tree is killed, so
            // Result still returns.
            if (!cteni.Wait(60000)) { process.Kill(true); }
            process.StandardInput.Close();
            String obrazovka = cteni.Result;
            if (File.Exists(soubor)) { obrazovka += "\nSOUBOR:" + File.ReadAllText(soubor); File.Delete(soubor); }
            return obrazovka;
            }
         }
      #endregion

      [Fact]
      public void NothingFoundOffersNewSearch()
         {
         String obrazovka = Spustit(null, "1xx");
         Assert.Contains("USB konfigurace zarizeni REVEXprofi / REVEXplus", obrazovka);
         Assert.Contains("Upozorneni:", obrazovka);
         // Splitting on the message gives one more piece than it has matches, so this expects
         // exactly two "not found" messages from the two searches.
         Assert.Equal(2, obrazovka.Split("Zarizeni REVEXprofi / REVEXplus nebylo nalezeno...").Length - 1);
         Assert.Contains("KONEC", obrazovka);
         Assert.Contains("nebylo nalezeno", Spustit(new[] { "USB Serial Port" }, "0x"));
         }

      [Fact]
      public void SeveralDevicesAskForOne()
         {
         String obrazovka = Spustit(new[] { "FT232R REVEXprofi", "FT232R REVEXplus" }, "0x");
         Assert.Contains("Pocet pripojenych zarizeni FTDI: 2", obrazovka);
         Assert.Contains("Pripojte pouze jedno", obrazovka);
         Assert.Contains("KONEC", obrazovka);
         }

      [Fact]
      public void OneDeviceIsOfferedAndQuit()
         {
         String obrazovka = Spustit(new[] { "FT232R revexPROFI" }, "0x");
         Assert.Contains("       REVEXprofi", obrazovka);
         Assert.Contains("1 ... programovat REVEXprofi", obrazovka);
         Assert.Contains("KONEC", obrazovka);
         Assert.DoesNotContain("zahajeno", obrazovka);
         }

      [Fact]
      public void ProgrammingWritesTheModelName()
         {
         String obrazovka = Spustit(new[] { "FT232R revexprofi" }, "1x");
         Assert.Contains("Programovani zarizeni REVEXprofi bylo zahajeno", obrazovka);
         Assert.Contains("Device 0 was programmed successfully.", obrazovka);
         Assert.Contains("Programovani bylo uspesne dokonceno", obrazovka);
         // The file must end up holding only the model name, spelled as the program prints it.
         Assert.EndsWith("SOUBOR:REVEXprofi\n", obrazovka);
         Assert.EndsWith("SOUBOR:REVEXplus\n", Spustit(new[] { "revexplus" }, "1x"));
         }

      [Fact]
      public void FailingToolIsReported()
         {
         DirectoryInfo prazdna = Directory.CreateTempSubdirectory();
         // The program runs in an empty temporary folder, where the programming step is expected
         // to fail.
         String obrazovka = Spustit(new[] { "FT232R REVEXprofi" }, "1x", prazdna.FullName);
         prazdna.Delete();
         Assert.Contains("Pri programovani nastala chyba.", obrazovka);
         Assert.DoesNotContain("uspesne", obrazovka);
         }

      [Fact]
      public void ErrorEndsTheProgram()
         {
         // With cmd false the stubs folder is not put on PATH.
         String obrazovka = Spustit(new[] { "FT232R REVEXprofi" }, "1x", null, false);
         Assert.Contains("Nastala chyba:", obrazovka);
         Assert.Contains("KONEC", obrazovka);
         }
      }
   }
