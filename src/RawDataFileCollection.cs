/*
 * Keeps a typed list of RawDataFile entries that can be written to, and read back from, an XML
 * file as a whole. The time-span properties take the earliest start and the latest end over all
 * entries. Rover and reference entries can be enumerated or counted separately, and
 * GetUniqueQuarkFilePath picks a post-processing file name that no entry uses yet. RawFilePath
 * remembers the last file that was loaded or saved successfully.
 */
namespace MMO{
    using System;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    public class RawDataFileCollection :CollectionBase{

        private string rawFilePath="";

        public RawDataFileCollection(){
        }

        public string RawFilePath{
            get{
                return rawFilePath;
            }
        }

        /// <summary>
        /// Returns the earliest StartTime across all entries; an empty collection returns the
        /// current time instead.
        /// </summary>
        public System.DateTime StartTime{
            get{
                if(Count > 0){
                    System.DateTime startTime = this[0].StartTime;
                    for(int i=1;i<Count;i++)
                        if(this[i].StartTime < startTime)
                            startTime = this[i].StartTime;
                    return startTime;
                }
                else
                    return DateTime.Now;
            }
        }

        public System.DateTime EndTime{
            get{
                if(Count > 0){
                    System.DateTime endTime = this[0].EndTime;
                    for(int i=1;i<Count;i++)
                        if(this[i].EndTime > endTime)
                            endTime = this[i].EndTime;
                    return endTime;
                }
                else
                    return DateTime.Now;
            }
        }

        /// <summary>
        /// Filters lazily, so the collection is read each time the sequence is enumerated, not when
        /// the property is read.
        /// </summary>
        public IEnumerable<RawDataFile> RoverFiles {
            get {
                foreach (RawDataFile rawFile in this) {
                    if (rawFile.FileType == RawDataFile.DataType.Rover)
                        yield return rawFile;
                }
            }
        }
        public IEnumerable<RawDataFile> ReferenceFiles {
            get {
                foreach (RawDataFile rawFile in this) {
                    if (rawFile.FileType == RawDataFile.DataType.Reference)
                        yield return rawFile;
                }
            }
        }

        /// <summary>
        /// Compares file names only, ignoring folders and case, so C:\a\X.dat and D:\b\x.dat count
        /// as the same name.
        /// </summary>
        bool IsUsedQuarkFileName(string filePath) {
            string newFileName = System.IO.Path.GetFileName(filePath);
            foreach (RawDataFile rawFile in this) {
                string fn = System.IO.Path.GetFileName(rawFile.PostProcessingFileName);
                if (string.Equals(newFileName, fn, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Appends _1, _2 and so on to the whole path, after any extension, until the name is
        /// unused. If X.dat and X.dat_1 are taken, the result is X.dat_2. Each suffix is applied to
        /// the original path, so suffixes never stack.
        /// </summary>
        public string GetUniqueQuarkFilePath(string filePath) {
            string newPath = filePath;
            int tailNo = 0;
            while (IsUsedQuarkFileName(newPath))
                newPath = filePath + string.Format("_{0}", ++tailNo);
            return newPath;
        }

        public bool Load(string fileName){
            // The list is cleared before anything else, so a missing or unreadable file leaves the
            // collection empty and RawFilePath unchanged.
            List.Clear();  
            if(!File.Exists(fileName))
                return false;

            StreamReader streamReader = null;
            try{
                // XmlSerializer learns the item type from the typed Add method and the indexer.
                // The file is read into a separate instance whose entries are then copied over,
                // and any failure is reported as false.
                XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
                streamReader = new StreamReader(fileName);
                RawDataFileCollection rawDataFiles = (RawDataFileCollection)xmlSerializer.Deserialize(streamReader);
                streamReader.Close();
                foreach(RawDataFile rawDataFile in rawDataFiles)
                    this.Add(rawDataFile);
                this.rawFilePath = fileName;
                return true;                
            }
            catch{
                if(streamReader != null)
                    streamReader.Close();
                return false;
            }
        }

        public bool Save(string fileName){
            StreamWriter streamWriter = null;
            try{
                XmlSerializer xmlSerializer = new XmlSerializer(this.GetType());
                // StreamWriter replaces any existing file, and only the entries are serialized.
                streamWriter = new StreamWriter(fileName);
                xmlSerializer.Serialize(streamWriter,this);
                streamWriter.Close();
                this.rawFilePath = fileName;
                return true;
            }
            catch{
                if(streamWriter != null)
                    streamWriter.Close();
                return false;
            }
        }

        public void Add(RawDataFile file){
            this.List.Add(file);
        }

        /// <summary>
        /// CollectionBase throws ArgumentException when the entry isn't in the list.
        /// </summary>
        public void Remove(RawDataFile file){
            this.List.Remove(file);
        }

        public RawDataFile this[int index]{
            get{
                return ((RawDataFile)this.List[index]);
            }
        }

        public int GetRoverFileCount(){
            int count = 0;
            foreach(RawDataFile rawFile in this)
                if(rawFile.FileType == RawDataFile.DataType.Rover)
                    count++;
            return count;
        }

        public int GetReferenceFileCount(){
            int count = 0;
            foreach(RawDataFile rawFile in this)
                if(rawFile.FileType == RawDataFile.DataType.Reference)
                    count++;
            return count;
        }
    }
}
