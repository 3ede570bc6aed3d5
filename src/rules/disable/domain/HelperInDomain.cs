using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace appupdater.rules.disable.domain
{
    public class HelperInDomain
    {
        [DllImport("Kernel32", CharSet = CharSet.Auto)]
        public static extern bool GetComputerName(StringBuilder buffer, ref uint size);

        public bool IsInDomain()
        {
            string computerName = ComputerName();

            WindowsIdentity id = WindowsIdentity.GetCurrent();
            string account = ExtractDomainName(id.Name);

            if ((account.ToLower()) == (computerName.ToLower()))
            {
                // Not in domain (or local AD)
                return false;
            }

            return true;
        }

        private string ComputerName()
        {
            StringBuilder buffer = new StringBuilder();
            uint size = 1024;
            GetComputerName(buffer, ref size);
            // An empty buffer yields an empty name, which matches only an account that has no
            // domain part.
            if (buffer.Length == 0)
                return "";

            return buffer.ToString();
        }

        private List<string> GetDomainNames()
        {
            List<string> names = new List<string>();
            WindowsIdentity id = WindowsIdentity.GetCurrent();
            WindowsPrincipal p = new WindowsPrincipal(id);

            IdentityReferenceCollection groupsReferenceCollection = id.Groups;
            foreach (IdentityReference groupReference in groupsReferenceCollection)
            {
                string group = groupReference.Value;

                NTAccount ntAccount = (NTAccount)groupReference.Translate(typeof(NTAccount));
                string domain = ExtractDomainName(ntAccount);

                if (!string.IsNullOrEmpty(domain))
                {
                    names.Add(domain);
                }
            }
            return names;
        }

        private string ExtractDomainName(NTAccount account)
        {
            string[] parts = account.Value.Split('\\');
            if (parts.Length != 1)
            {
                return parts[0];
            }
            return String.Empty;
        }
        /// <summary>
        /// Splits a raw account string the same way as the NTAccount overload.
        /// </summary>
        private string ExtractDomainName(string account)
        {
            string[] parts = account.Split('\\');
            if (parts.Length != 1)
            {
                return parts[0];
            }
            return String.Empty;
        }

    }
}
