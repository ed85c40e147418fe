using System;
using System.Diagnostics;     // spousteni programu
using FTD2XX_NET;             // FTDI, ovladac
#pragma warning disable 618

namespace FTDI_programmer
   {
   class Program
      {
      #region (-- Main --)
      /// <summary>
      /// The loop repeats the search only when the user presses '1' after a failed search. Every
      /// other path, including after programming, leaves the loop and waits for a final key.
      /// </summary>
      static void Main(string[] args)
         {
         // Any exception, including one from the FTDI driver or from starting the process, ends
         // the session with its message rather than crashing the console window.
         try {
            // This is the indent prefix used for menu options.
            String right = "       ";
            // ukazka mistroveho diela - baner
            Console.WriteLine("-------------------------------------------------------------------");
            Console.WriteLine("  USB konfigurace zarizeni REVEXprofi / REVEXplus (FENTEDOR, s.r.o.)");
            Console.WriteLine("-------------------------------------------------------------------");
            // nekonecna smycka PAX az do neskonecna
            while (1 == 1)
               {
               Console.WriteLine(); 
               Console.WriteLine("Upozorneni:");
               Console.WriteLine(right+"Program je urcen pouze pro zkusenejsi uzivatele."); 
               Console.WriteLine(right+"Vyrobce nenese odpovednost za vznikle skody.");
               Console.WriteLine();
               // pocet a nazev pripojeneho zarizeni (manazer udalosti se nepouziva)
               Object[] zarizeni = (Object[])PocetZarizeni();
               // zadne zarizeni nenalezeno
               if ((int)zarizeni[0] == 0)
                  {
                  // indikace chyby
                  Console.WriteLine("Zarizeni REVEXprofi / REVEXplus nebylo nalezeno...");
                  // opakovat
                  Console.WriteLine();
                  Console.WriteLine("Opakovat hledání?");
                  Console.WriteLine(right+"0 ... NE");
                  Console.WriteLine(right+"1 ... ANO");
                  // cteni znaku z klavesnice
                  ConsoleKeyInfo key = Console.ReadKey(true);
                  // jakukoliv jinou klavesu krome "1" - ukoncit program
                  if (key.KeyChar != '1') {break;}
                  }
               // nalezeno pouze jedno zarizeni
               else if ((int)zarizeni[0] == 1)
                  {
                  // nazev zarizeni a volba
                  Console.WriteLine("Nazev pripojeneho zarizeni:");
                  // Slot 1 is printed as it is, and when the count is 1 it is always one of the
                  // two model names.
                  Console.WriteLine(right+zarizeni[1] + Environment.NewLine);
                  Console.WriteLine("Zvolte moznost:");
                  Console.WriteLine(right+"0 ... ukoncit programovani");
                  Console.WriteLine(right+"1 ... programovat " + zarizeni[1] + " (standardni nastaveni USB)");
                  // cteni znaku z klavesnice
                  ConsoleKeyInfo key = Console.ReadKey(true);
                  // jakukoliv jinou klavesu krome "1" - ukoncit program
                  if (key.KeyChar != '1') {break;}
                  // informace o zacatku programovani
                  Console.WriteLine(Environment.NewLine + "Programovani zarizeni " + zarizeni[1] + " bylo zahajeno..." + Environment.NewLine);
                  // programovani REVEXprofi
                  if ((String)zarizeni[1] == "REVEXprofi") {Programovat("data\\FT_Prog-CmdLine.exe scan prog 0 data\\revexprofi_template.xml cycl 0"); break;}
                  // programovani REVEXplus
                  if ((String)zarizeni[1] == "REVEXplus") {Programovat("data\\FT_Prog-CmdLine.exe scan prog 0 data\\revexplus_template.xml cycl 0"); break;}
                  // This is reached only if the name is neither model, which PocetZarizeni never
                  // returns when the count is 1. The loop ends without programming anything.
                  break;
                  }
               // nalezeno vice neznamych zarizeni
               if ((int)zarizeni[0] > 1)
                  {
                  // oznameni o pocte pripojenych zarizeni
                  Console.WriteLine("Pocet pripojenych zarizeni FTDI: " + zarizeni[0] + Environment.NewLine);
                  Console.WriteLine("Pripojte pouze jedno zarizeni REVEXprofi / REVEXplus !");
                  // opakovat
                  Console.WriteLine();
                  Console.WriteLine("Opakovat hledání?");
                  Console.WriteLine(right+"0 ... NE");
                  Console.WriteLine(right+"1 ... ANO");
                  // cteni znaku z klavesnice
                  ConsoleKeyInfo key = Console.ReadKey(true);
                  // jakukoliv jinou klavesu krome "1" - ukoncit program
                  if (key.KeyChar != '1') {break;}
                  }
               } // smycka - while
            } 
         catch (Exception ex)
            {
            Console.WriteLine(Environment.NewLine + "Nastala chyba:");
            Console.WriteLine(ex.Message);
            }
         Console.WriteLine(Environment.NewLine + "KONEC - stisknutim libovolne klavesy ukoncite program...");
         Console.ReadKey(true);
         }
      #endregion      
      #region (-- PocetZarizeni --)
      /// <summary>
      /// Returns { count, name }. A count of 0 means a driver error or an unrecognised single
      /// device. A count above 1 is the raw number of FTDI devices, whatever their model.
      /// </summary>
      private static Object PocetZarizeni()
         {
         // vytvoreni objektu ovladace pro USB zarizeni
         FTDI ovladac = new FTDI();
         // Plain integer zero so that a failed count leaves the result at zero devices, which Main
         // treats as "not found" and answers by offering a new search.
         UInt32 pocet = 0;
         // Slot 0 holds the device count as a boxed int, and Main unboxes it with (int), so it
         // must stay an int and never a UInt32. Slot 1 holds the model name, and it is only set
         // when the count is 1.
         Object[] zarizeni = { 0, "" };
         // nacteni poctu pripojenych zarizeni
         FTDI.FT_STATUS status = ovladac.GetNumberOfDevices(ref pocet);
         // chyba cteni - 0
         if (status != FTDI.FT_STATUS.FT_OK){ return zarizeni; }
         // pokud je pripojeno vic zarizeni, lze standardne neidentifikovat, ktere programovat
         if (pocet != 1) { zarizeni[0] = (int)pocet; return zarizeni;}
         // tady je nalezeno prave jenom 1 zarizeni, je overeno, co to je
         // seznam zarizeni s informacemi o jednotlivych zarizenich
         FTDI.FT_DEVICE_INFO_NODE[] seznam = new FTDI.FT_DEVICE_INFO_NODE[pocet];
         // nacteni informaci o jednotlivych zarizenich
         status = ovladac.GetDeviceList(seznam);
         // chyba cteni - 0
         if (status != FTDI.FT_STATUS.FT_OK){ return zarizeni; }
         // "REVEXprofi"
         if (seznam[0].Description.ToLower().Contains("revexprofi"))
            { // pocet zarizeni = 1 / data zarizeni = "REVEXprofi"
            // This string must match the literal that Main compares against exactly, because Main
            // picks the template by that comparison.
            zarizeni[0] = 1; zarizeni[1] = "REVEXprofi"; return zarizeni;
            }
         // "REVEXplus"
         if (seznam[0].Description.ToLower().Contains("revexplus"))
            { // pocet zarizeni = 1 / data zarizeni = "REVEXplus"
            // The "revexprofi" check runs first. A description that contains both names is
            // therefore reported as REVEXprofi.
            zarizeni[0] = 1; zarizeni[1] = "REVEXplus"; return zarizeni;
            }
         // pokud se nenasel vhodny popis zarizeni (vraci 0 = nenalezeno)
         zarizeni[0] = 0; zarizeni[1] = ""; return zarizeni;
         }
      #endregion
      #region (-- Programovat --)
      /// <summary>
      /// Runs the command through cmd /c, so the relative "data\..." paths are resolved against the
      /// current working directory and not against the executable's folder.
      /// </summary>
      private static void Programovat(String prikaz)
         {
         // vlastnosti konzole, ktera bude presmerovana na vystup promenne
         ProcessStartInfo ProcessInfo = new ProcessStartInfo("cmd", "/c " + prikaz);
         // Redirecting output needs UseShellExecute to be false, or Start throws.
         ProcessInfo.RedirectStandardOutput = true;
         ProcessInfo.UseShellExecute = false;
         ProcessInfo.CreateNoWindow = true;
         // vytvoreni procesu
         Process Process = new Process();
         // The process is never waited on or disposed. ReadToEnd returns only once the tool closes
         // its output, which normally happens when it exits.
         Process.StartInfo = ProcessInfo;
         // start procesu
         Process.Start();
         // presmerovani vystupu konzole do promenne
         String answer = Process.StandardOutput.ReadToEnd();
         // vypsani vystupu
         Console.WriteLine(answer);
         // konec
         if (answer.Contains("successfully"))
            {                     
            Console.WriteLine("---------------------------------------------");
            Console.WriteLine("  Programovani bylo uspesne dokonceno.");
            Console.WriteLine("  Pockejte na dokonceni instalace ovladace.");
            Console.WriteLine("---------------------------------------------");
            }
         else
            {                     
            Console.WriteLine("-----------------------------------");
            Console.WriteLine("  Pri programovani nastala chyba.");
            Console.WriteLine("-----------------------------------");
            }
         }
      #endregion
      }
   }
