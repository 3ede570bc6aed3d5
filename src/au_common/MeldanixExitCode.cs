/*
 * Defines numeric update-check results: 1 means an update was found, 0 means none, and each
 * negative value names a failure, with -999 for a duplicate instance.
 */
namespace au_common
{
    public enum MeldanixExitCode
    {
        DuplicateInstanceExit = -999, 
        DotNet35Sp1Missing = -30,
        MissingFiles = -29,
        IPCFileUnZipFailure = -28,
        IPCFileSaveFailure = -27,
        IPCSignatureFailure = -26,
        IPCDownloadFailure = -25,
        InstanceWithDuplicateDownload = -24,
        InsufficientDiskSpace = -23,
        BillboardMasterDownloadFialure = -22,
        InvalidBillboardMasterRecordFormat = -21,
        InvalidBillboardMasterRecordSignature = -20,
        EmptyBillboardMasterRecord = -19,
        RuleDownloadFailure = -18,
        InvalidRuleMasterRecordFormat = -17,
        InvalidRuleMasterRecordSignature = -16,
        EmptyRuleMasterRecord = -15,
        IncompatibleCommands = -14,
        InvalidCommandType = -13,
        InvalidBuildId = -12, 
        InvalidApplicationVersion = -11,
        InvalidApplicationRecord = -10,
        DownloadException = -9, 
        InvalidDownloadPatch = -8,
        InvalidApplicationSpecificSignature = -7,
        InvalidMasterSignature = -6,
        IE7Required = -5,
        InvalidMasterRecordFormat = -4,
        EmptyMasterRecord = -3,
        MasterRecordDownloadException = -2,
        NoInternet = -1,
        /// <summary>
        /// Zero and one are the only non-negative values; every other member is negative.
        /// </summary>
        UpdateNotFound = 0, 
        UpdateFound = 1,
        /// <summary>
        /// Its value is set explicitly, so its place after UpdateFound shifts no other value.
        /// </summary>
        InvalidSettingsSchema = -31,
        /// <summary>
        /// From here on, each member reuses an earlier value, so the two names compare equal and
        /// turning the value into text may give either name.
        /// </summary>
        InvalidModeOrBuildId = InvalidBuildId,
        InternetInactive = NoInternet,
        DllFailure = DownloadException,
        MasterRecordDataBadSignature = InvalidMasterSignature,
        EmptyPatchData = InvalidDownloadPatch,
        UpdateDataBadSignature = InvalidApplicationSpecificSignature,
        UpdateRecordParsenFaild = InvalidApplicationRecord
    }
}
