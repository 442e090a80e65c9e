/*
 * Keeps up to five recently used file paths, most recent first, and stores them under a
 * current-user registry key as values file0 to file4. Adding a path that is already present moves
 * it to the front instead of duplicating it. When the list is full, the oldest path is dropped.
 * Load and Save each open and close the key themselves.
 */
namespace MMO
{
	using System.Collections;
    using Microsoft.Win32;

    internal class RecentFileList
	{
        private const int maxNumberOfFiles = 5;
        private const string regEntryName = "file";

        private ArrayList mruList;

        public RecentFileList()
		{ 
            mruList = new ArrayList();
		}

        //-----------------------
        // Public Methods
        //-----------------------

        public void Add(string file)
		{
			//Remove eventual other occurrence
			Remove(file);

			//Check if MRU list is full
			if (mruList.Count == maxNumberOfFiles)
				//Clear last item
                mruList.RemoveAt(maxNumberOfFiles - 1);

			//insert FileName to first position into the MRU list
			mruList.Insert(0, file);
		}

		/// <summary>
		/// Removes only the first exact, case-sensitive match and returns at once, so the
		/// enumerator is never advanced after the list changes.
		/// </summary>
		public void Remove(string file)
		{
			int index = 0;

			//Search the file name in MRU list
            IEnumerator enumerator = this.mruList.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if ((string)enumerator.Current == file)
				{
					//Remove the file name
					this.mruList.RemoveAt(index);
					return;
				}
				index += 1;
			}
		}

		/// <summary>
		/// Reads file0, file1 and so on until a value is missing or empty, so a gap ends the list.
		/// Returns how many paths were loaded, which is zero when the key doesn't exist.
		/// </summary>
		public int Load(string registryPath)
		{
			mruList.Clear();
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(registryPath);
            if (regKey != null)
            {
                for (int i = 0; i < maxNumberOfFiles; i++)
                {
                    string entry = regEntryName + i.ToString();
                    string mruEntry = (string)regKey.GetValue(entry, "");
                    if (mruEntry.Length == 0)
                        break;
                    mruList.Add(mruEntry);
                }
                regKey.Close();
            }
			return mruList.Count;
		}

        /// <summary>
        /// All five slots are deleted before writing, so saving a shorter list leaves no stale
        /// values. DeleteValue with false ignores a value that isn't there.
        /// </summary>
        public void Save(string registryPath)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(registryPath);
            if (regKey != null)
            {
                int count = mruList.Count;
                for (int i = 0; i < maxNumberOfFiles; i++)
                {
                    regKey.DeleteValue(regEntryName + i.ToString(), false);
                }
                for (int i = 0; i < count; i++)
                {
                    regKey.SetValue(regEntryName + i.ToString(), this.mruList[i]);
                }
                regKey.Close();
            }
        }

        public int GetMaxFileCount() { return maxNumberOfFiles; }
        public int GetFileCount() { return mruList.Count; }
        public string GetFilePath(int index) { return (string)mruList[index]; }
	}
}
