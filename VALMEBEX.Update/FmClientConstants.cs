/*
 * Fixed values for the client: its executable file name, a COM ProgID string, and three candidate
 * install folder paths, one of them on a P: drive.
 */
using System.Collections.Generic;

namespace VALMEBEX.Update
{
  public class FmClientConstants
  {
    public const string ClientApplicationName = "FM.Client.App.exe";
    public const string EpjComProgId = "eResept.Forskrivningsmodul.1";

    public static readonly List<string> PossibleClientFolders = new List<string> { @"C:\Program Files (x86)\eResept Forskrivningsmodul", @"C:\Program Files\eResept Forskrivningsmodul", @"P:\Legedata\FM\Klient" };
  }
}
