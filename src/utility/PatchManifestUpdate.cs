/*
 * Defines the XML shape of an update manifest: Application_Update holds a hash, a schema string
 * and a list of Application_Data entries, each matched by version and OS and carrying patches and
 * a File_Chunk describing a file split into hashed chunks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace appupdater.utility
{
    public class File_Chunk
    {
        public long file_suffix_length;
        public long total_file_chunks;
        public long chunk_size_in_bytes;
        public string chunk_file_url = "";
        public string chunk_file_name = "";
        /// <summary>
        /// One Chunk_Info per chunk, each with a hash and suffix number.
        /// </summary>
        public List<Chunk_Info> chunks = new List<Chunk_Info>();


        [NonSerialized, XmlIgnore]
        public string SaveToDirectoryPath = "";
    };


    public class Application_Data
    {
        [XmlAttribute]
        public string hash;						//hash of the this record
        public long file_size;
        public string cur_version = "";
        public string update_to = "";
        /// <summary>
        /// Compared verbatim with the platform, major version and architecture string built in
        /// PatchManager.Find.
        /// </summary>
        public string OS = "";
        public string url_to_description = "";
        public string file_name_for_description = "";
        public string url_to_billboards = "";
        public string url_to_rules = "";
        public List<Binary_Patch> patches = new List<Binary_Patch>();
        public File_Chunk file_chunk = new File_Chunk();
    }

    public class Application_Update
    {
        [XmlAttribute]
        public string hash;						//hash of the whole document
        public string schema;
        public List<Application_Data> Applications = new List<Application_Data>();
    }
}
