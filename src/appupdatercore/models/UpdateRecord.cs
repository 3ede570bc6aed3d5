using System.Collections.Generic;
using appupdater.utility;

namespace appupdatercore.models
{
    /// <summary>
    /// The server's update record for one build, with its rules and billboards once fetched.
    /// </summary>
    public class UpdateRecord
    {
        private readonly List<Billboard> _billboards = new List<Billboard>();

        public UpdateRecord(Application_Data data)
        {
            Data = data;
            Rules = new List<BuildUpdateRule>();
            BillboardSyncRoot = new object();
        }

        public Application_Data Data { get; private set; }
        public string UpdateTo { get { return Data.update_to; } }
        public string DescriptionUrlBase { get { return Data.url_to_description; } }
        public string DescriptionFilename { get { return Data.file_name_for_description; } }
        public string RulesUrl { get { return Data.url_to_rules; } }
        public string PatchFilename { get { return null == Data.file_chunk ? "" : Data.file_chunk.chunk_file_name; } }
        public List<BuildUpdateRule> Rules { get; private set; }
        public object BillboardSyncRoot { get; private set; }
        public IList<Billboard> Billboards { get { return _billboards; } }
    }
}
