using Microsoft.Win32;

namespace VALMEBEX.Update.Common.Framework.I18N
{
    /// <summary>
    /// Reads the FM client's settings of the current user: translate mode is on when the value
    /// TranslateMode under HKEY_CURRENT_USER\Software\eResept Forskrivningsmodul is 1.
    /// </summary>
    public class ClientRegistryProvider : IClientRegistryProvider
    {
        private const string ClientKey = @"Software\eResept Forskrivningsmodul";

        public bool IsInTranslateMode
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(ClientKey))
                {
                    return key != null && "1".Equals(System.Convert.ToString(key.GetValue("TranslateMode")));
                }
            }
        }
    }
}
