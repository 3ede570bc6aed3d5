/*
 * Checks whether the current process token lists the built-in Administrators group among its
 * groups. IsInAdminGroup opens the token and calls GetTokenInformation twice, first for the size
 * and then into an unmanaged buffer. It walks the returned SID entries with IsWellKnownSid, then
 * frees the buffer and closes the handle. The enum's numeric values are what the native call
 * receives, so they must not be renumbered.
 */
using System;
using System.Runtime.InteropServices;

namespace appupdater.rules.diable.domain
{
    public class HelperToFindUserInAdminGroup
    {

        [DllImport("kernel32")]
        static extern IntPtr GetCurrentProcess();


        [DllImport("advapi32")]
        static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);
        //in winnt.h
        const Int32 TokenGroups = 2;

        /// <summary>
        /// With a null buffer and zero length it only fills reqLength; given a buffer of that size,
        /// it writes the group list.
        /// </summary>
        [DllImport("advapi32")]
        static extern bool GetTokenInformation(IntPtr hToken, uint tokenInfoClass, IntPtr TokenInformation, int tokeInfoLength, ref int reqLength);


        /// <summary>
        /// Tests one SID against a well-known type; only WinBuiltinAdministratorsSid is passed
        /// here.
        /// </summary>
        [DllImport("advapi32")]
        static extern bool IsWellKnownSid(IntPtr pSid, int sidType);

        [DllImport("kernel32")]
        static extern bool CloseHandle(IntPtr hObject);

        enum WELL_KNOWN_SID_TYPE
        {
            WinNullSid = 0,
            WinWorldSid = 1,
            WinLocalSid = 2,
            WinCreatorOwnerSid = 3,
            WinCreatorGroupSid = 4,
            WinCreatorOwnerServerSid = 5,
            WinCreatorGroupServerSid = 6,
            WinNtAuthoritySid = 7,
            WinDialupSid = 8,
            WinNetworkSid = 9,
            WinBatchSid = 10,
            WinInteractiveSid = 11,
            WinServiceSid = 12,
            WinAnonymousSid = 13,
            WinProxySid = 14,
            WinEnterpriseControllersSid = 15,
            WinSelfSid = 16,
            WinAuthenticatedUserSid = 17,
            WinRestictedCodeSid = 18,
            WinTerminalServerSid = 19,
            WinRemoteLogonIdSid = 20,
            WinLogonIdsSid = 21,
            WinLocalSystemSid = 22,
            WinLocalServiceSid = 23,
            WinNetworkServiceSid = 24,
            WinBuiltinDomainSid = 25,
            /// <summary>
            /// The only member in use: every group entry's SID is tested against this type.
            /// </summary>
            WinBuiltinAdministratorsSid = 26,
            WinBuiltinUsersSid = 27,
            WinBuiltinGuestsSid = 28,
            WinBuiltinPowerUsersSid = 29,
            WinBuiltinAccountOperatorsSid = 30,
            WinBuiltinSystemOperatorsSid = 31,
            WinBuiltinPrintOperatorsSid = 32,
            WinBuiltinBackupOperatorsSid = 33,
            WinBuiltinReplicatorSid = 34,
            WinBuiltinPreWindows2000CompatibleAccessSid = 35,
            WinBuiltinRemoteDesktopUsersSid = 36,
            WinBuiltinNetworkConfigurationOperatorsSid = 37,
            WinAccountAdministratorSid = 38,
            WinAccountGuestSid = 39,
            WinAccountKrbtgtSid = 40,
            WinAccountDomainAdminsSid = 41,
            WinAccountDomainUsersSid = 42,
            WinAccountDomainGuestsSid = 43,
            WinAccountComputersSid = 44,
            WinAccountControllersSid = 45,
            WinAccountCertAdminsSid = 46,
            WinAccountSchemaAdminsSid = 47,
            WinAccountEnterpriseAdminsSid = 48,
            WinAccountPolicyAdminsSid = 49,
            WinAccountRasAndIasServersSid = 50,
            WinNTLMAuthenticationSid = 51,
            WinDigestAuthenticationSid = 52,
            WinSChannelAuthenticationSid = 53,
            WinThisOrganizationSid = 54,
            WinOtherOrganizationSid = 55,
            WinBuiltinIncomingForestTrustBuildersSid = 56,
            WinBuiltinPerfMonitoringUsersSid = 57
        }

        /// <summary>
        /// Mirrors one native entry; Marshal.SizeOf of this struct is the step between entries in
        /// the token buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct _SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public int Attributes;
        }

        /// <summary>
        /// On 64-bit the group count sits at offset 0 and entries start at 8, each 16 bytes long,
        /// so entry i is read at 8 + 16 * i; on 32-bit they start at 4, each 8 bytes long. Returns
        /// true at the first Administrators SID and false when none matches.
        /// </summary>
        public bool IsInAdminGroup()
        {
            bool IsInAdminGroup = false;
            IntPtr TokenHandle = IntPtr.Zero;

            OpenProcessToken(GetCurrentProcess(), 8, ref TokenHandle);

            // Starting at zero makes the first call report the needed byte count in dwLength,
            // which then sizes the allocation.
            int dwLength = 0;

            //First call is to get the correct size 
            GetTokenInformation(TokenHandle, TokenGroups, IntPtr.Zero, 0, ref dwLength);

            //Now we allocate enough space for the pointer
            IntPtr token_args = Marshal.AllocHGlobal(dwLength);

            //Now we just call again with the pointer.
            GetTokenInformation(TokenHandle, TokenGroups, token_args, dwLength, ref dwLength);

            //Read the first struct
            int cnt = Marshal.ReadInt32(token_args);

            //So here we move over the count, which is padded to pointer size.
            long entryAddress = (long)token_args + IntPtr.Size;
            //and we load the structure.
            for (int i = 0; i < cnt; i++)
            {
                // The default layout pads each entry as the native one: 8 bytes for 32-bit
                // pointers, 16 for 64-bit.
                _SID_AND_ATTRIBUTES _SaaS = (_SID_AND_ATTRIBUTES)Marshal.PtrToStructure(new IntPtr(entryAddress), typeof(_SID_AND_ATTRIBUTES));

                //Is this one an admin... well lets see.
                if (IsWellKnownSid(_SaaS.Sid, (int)WELL_KNOWN_SID_TYPE.WinBuiltinAdministratorsSid))
                {
                    // Stops at the first match; later entries are never read.
                    IsInAdminGroup = true;
                    break;
                }

                //Next, but of our pointer.
                entryAddress = entryAddress + Marshal.SizeOf(typeof(_SID_AND_ATTRIBUTES));
            }

            //Free the memory we used.
            Marshal.FreeHGlobal(token_args);
            // The buffer and the handle are released after the loop, whether or not a match was
            // found.
            CloseHandle(TokenHandle);

            return IsInAdminGroup;
        }
    }
}
